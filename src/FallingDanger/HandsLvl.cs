/*
 * Spawns hand traps from three timers, each repeating every 16 s, at offsets of 2, 7 and 13 s.
 * Each timer uses its own z band with the same x range of -2 to 2. SpawnHands1 uses z of -2 or -1,
 * SpawnHands2 uses only 0, and SpawnHands3 uses 1 or 2.
 */
using UnityEngine;

namespace FallingDanger
{
	public class HandsLvl : MonoBehaviour
	{
		public GameObject trap;

		private void OnEnable()
		{
			InvokeRepeating("SpawnHands1", 2f, 16f);
			InvokeRepeating("SpawnHands2", 7f, 16f);
			InvokeRepeating("SpawnHands3", 13f, 16f);
		}

		private void OnDisable()
		{
			CancelInvoke();
		}

		private void SpawnHands1()
		{
			float x = Random.Range(-2, 3);
			float z = Random.Range(-2, 0);
			GameObject gameObject = Object.Instantiate(trap, new Vector3(x, trap.transform.position.y, z), trap.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}

		private void SpawnHands2()
		{
			float x = Random.Range(-2, 3);
			// Range(0, 1) on ints always returns 0.
			float z = Random.Range(0, 1);
			GameObject gameObject = Object.Instantiate(trap, new Vector3(x, trap.transform.position.y, z), trap.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}

		private void SpawnHands3()
		{
			float x = Random.Range(-2, 3);
			float z = Random.Range(1, 3);
			GameObject gameObject = Object.Instantiate(trap, new Vector3(x, trap.transform.position.y, z), trap.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}
	}
}
