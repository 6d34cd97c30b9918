/*
 * Spawns an asteroid copy every 10 s, starting 2 s after enable, until disabled.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Asteroidlvl : MonoBehaviour
	{
		public GameObject asteroid;

		private void OnEnable()
		{
			InvokeRepeating("SpawnAsteroid", 2f, 10f);
		}

		private void OnDisable()
		{
			CancelInvoke();
		}

		private void SpawnAsteroid()
		{
			// The int overload excludes the maximum, so x and z fall in -2 to 1.
			float x = Random.Range(-2, 2);
			float z = Random.Range(-2, 2);
			GameObject gameObject = Object.Instantiate(asteroid, new Vector3(x, asteroid.transform.position.y, z), asteroid.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}
	}
}
