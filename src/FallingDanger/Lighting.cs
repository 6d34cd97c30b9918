/*
 * Spawns a lightning copy every 5 s after 2 s, at x and z from -2 to 2.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Lighting : MonoBehaviour
	{
		public GameObject lighting;

		private void OnEnable()
		{
			InvokeRepeating("SpawnLighting", 2f, 5f);
		}

		private void OnDisable()
		{
			// Only this method's timer is cancelled.
			CancelInvoke("SpawnLighting");
		}

		private void SpawnLighting()
		{
			float x = Random.Range(-2, 3);
			float z = Random.Range(-2, 3);
			GameObject gameObject = Object.Instantiate(lighting, new Vector3(x, lighting.transform.position.y, z), lighting.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}
	}
}
