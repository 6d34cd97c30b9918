/*
 * Swamp hazard driven by physics collisions, not triggers. Player contact kills the player.
 * Hitting a "Grindys" object ends the hazard.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class CollideSwamp : MonoBehaviour
	{
		public GameObject plane;

		public GameObject particles;

		public GameObject target;

		private BoxCollider coll;

		private JudejimasMobile moveScript;

		/// <summary>
		/// Start caches the references once, not on each enable.
		/// </summary>
		private void Start()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
			coll = gameObject.GetComponent<BoxCollider>();
		}

		private void OnCollisionEnter(Collision col)
		{
			if (Tags.HasTag(col.gameObject, "Žaidėjas") && moveScript != null)
			{
				moveScript.Kill();
			}
			if (Tags.HasTag(col.gameObject, "Grindys"))
			{
				Object.Destroy(plane);
				// The collider is switched off so no later collision kills the player. Target
				// lingers 0.5 s while particles play.
				Object.Destroy(target, 0.5f);
				coll.enabled = false;
				particles.SetActive(true);
			}
		}
	}
}
