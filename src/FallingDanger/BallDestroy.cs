/*
 * Times a ball's lifetime and kills the player on contact. After 3.5 s it removes ballP; after 6 s
 * it removes ballD.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class BallDestroy : MonoBehaviour
	{
		public GameObject ballD;

		public GameObject ballP;

		/// <summary>
		/// Public, so an Inspector value shifts both deadlines.
		/// </summary>
		public float time;

		private JudejimasMobile moveScript;

		private void OnEnable()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
		}

		/// <summary>
		/// Once a threshold passes, Destroy is called again every frame.
		/// </summary>
		private void Update()
		{
			time += Time.deltaTime;
			if (time > 3.5f)
			{
				Object.Destroy(ballP);
			}
			if (time > 6f)
			{
				Object.Destroy(ballD);
			}
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "Žaidėjas") && moveScript != null)
			{
				moveScript.Kill();
			}
		}
	}
}
