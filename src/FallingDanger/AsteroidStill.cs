/*
 * Works like Asteroid without fire or sound. Ground contact freezes the body, shows particles and
 * removes the plane. Player contact kills the player and destroys the Asteroidlvl spawner
 * component.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class AsteroidStill : MonoBehaviour
	{
		public Rigidbody rigb;

		public GameObject plane;

		public GameObject particles;

		private BoxCollider coll;

		private JudejimasMobile moveScript;

		private Behaviour ast;

		private void OnEnable()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
			ast = FD_References.Instance.Lvl7.GetComponent<Asteroidlvl>();
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "AsteroidGrindys"))
			{
				rigb.isKinematic = true;
				particles.SetActive(true);
				Object.Destroy(plane);
			}
			if (Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				if (moveScript != null)
				{
					moveScript.Kill();
				}
				// Destroying the component triggers its OnDisable, which cancels its spawn timer.
				Object.Destroy(ast);
			}
		}
	}
}
