/*
 * Drives a falling bomb. Touching a "Grindys" object shows particles, removes the plane, starts
 * the bomba animator if assigned and freezes the body. Touching the player kills them and destroys
 * the BombaLvl spawner component.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class Bomb : MonoBehaviour
	{
		public GameObject plane;

		public GameObject particles;

		public Animator bomba;

		public GameObject bombz;

		public Rigidbody rigb;

		private JudejimasMobile moveScript;

		private Behaviour bom;

		private void OnEnable()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
			bom = FD_References.Instance.Lvl18.GetComponent<BombaLvl>();
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "Grindys"))
			{
				particles.SetActive(true);
				Object.Destroy(plane);
				// The bomba animator is optional, so it is checked before use.
				if (bomba != null)
				{
					bomba.enabled = true;
				}
				rigb.isKinematic = true;
			}
			if (Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				if (moveScript != null)
				{
					moveScript.Kill();
				}
				Object.Destroy(bom);
			}
		}
	}
}
