/*
 * Spawns a bomb copy every 6 s, starting after 6 s, at x and z in -2 to 2.
 */
using UnityEngine;

namespace FallingDanger
{
	public class BombaLvl : MonoBehaviour
	{
		public GameObject bomb;

		private void OnEnable()
		{
			// The string must match the method name below.
			InvokeRepeating("SpawnAsteroid", 6f, 6f);
		}

		private void OnDisable()
		{
			CancelInvoke();
		}

		private void SpawnAsteroid()
		{
			float x = Random.Range(-2, 3);
			float z = Random.Range(-2, 3);
			GameObject gameObject = Object.Instantiate(bomb, new Vector3(x, bomb.transform.position.y, z), bomb.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}
	}
}
