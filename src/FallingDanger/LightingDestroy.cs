/*
 * Controls one lightning strike. It can hit only during its first 0.3 s. After that it removes the
 * scene's "Zcube" object and disables its own collider, and at 2 s it destroys itself. A player
 * hit kills the player and destroys the Lighting spawner component.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class LightingDestroy : MonoBehaviour
	{
		public float time;

		private Behaviour thunder;

		private BoxCollider collid;

		private JudejimasMobile moveScript;

		private void OnEnable()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
			thunder = FD_References.Instance.Lvl3.GetComponent<Lighting>();
			collid = GetComponent<BoxCollider>();
		}

		private void Update()
		{
			time += Time.deltaTime;
			if (time >= 0.3f)
			{
				// Find returns the first active match, and repeats each frame after 0.3 s.
				Object.Destroy(GameObject.Find("Zcube"));
				collid.enabled = false;
			}
			if (time >= 2f)
			{
				Object.Destroy(gameObject);
			}
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				if (moveScript != null)
				{
					moveScript.Kill();
				}
				Debug.Log("Destroying thunder object.");
				// The spawner's OnDisable runs as the component is destroyed and stops further
				// strikes.
				Object.Destroy(thunder);
			}
		}
	}
}
