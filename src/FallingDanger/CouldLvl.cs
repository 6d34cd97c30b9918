/*
 * Spawns a cloud every 13 s after a 2 s delay.
 */
using UnityEngine;

namespace FallingDanger
{
	public class CouldLvl : MonoBehaviour
	{
		public GameObject cloud;

		private void OnEnable()
		{
			InvokeRepeating("SpawnCloud", 2f, 13f);
		}

		private void OnDisable()
		{
			CancelInvoke();
		}

		private void SpawnCloud()
		{
			// The int range gives x of only 0 or 1.
			float x = Random.Range(0, 2);
			GameObject gameObject = Object.Instantiate(cloud, new Vector3(x, cloud.transform.position.y, cloud.transform.position.z), cloud.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}
	}
}
