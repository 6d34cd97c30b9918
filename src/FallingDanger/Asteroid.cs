/*
 * Runs a falling asteroid hazard from its trigger contacts. Hitting an object tagged
 * "AsteroidGrindys" turns the asteroid into a burning impact site. Touching an object tagged
 * "Žaidėjas" kills the player through the cached JudejimasMobile. It also destroys the level's
 * Asteroidlvl component, whose OnDisable cancels further spawning.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class Asteroid : MonoBehaviour
	{
		public GameObject plane;

		public GameObject particles;

		public GameObject target;

		public GameObject fire;

		public Rigidbody rgb;

		private JudejimasMobile moveScript;

		private Behaviour ast;

		public Renderer asteroid;

		private AudioSource source;

		private AudioSource source1;

		private void OnEnable()
		{
			source = gameObject.GetComponent<AudioSource>();
			// Needs a direct child named "Fire" with an AudioSource, or this lookup throws.
			source1 = transform.Find("Fire").GetComponent<AudioSource>();
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
			ast = FD_References.Instance.Lvl7.GetComponent<Asteroidlvl>();
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "AsteroidGrindys"))
			{
				particles.SetActive(true);
				Object.Destroy(plane);
				// The target survives six more seconds so the fire and particles can play out.
				Object.Destroy(target, 6f);
				asteroid.enabled = false;
				fire.SetActive(true);
				source.enabled = true;
				source1.enabled = true;
				// Freezing the body leaves the burning asteroid resting where it landed.
				rgb.isKinematic = true;
				PerlinShake.shakeDuration = 0.2f;
			}
			if (Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				source.enabled = true;
				if (moveScript != null)
				{
					moveScript.Kill();
				}
				Object.Destroy(ast);
			}
		}
	}
}
