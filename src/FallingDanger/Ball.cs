/*
 * Spawns balls at a random x, keeping the prefab's y, z and rotation.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Ball : MonoBehaviour
	{
		public GameObject ball;

		private void OnEnable()
		{
			// Three timers share SpawnBall. After 36 s they overlap, for example spawning at 38,
			// 40 and 42 s.
			InvokeRepeating("SpawnBall", 2f, 6f);
			InvokeRepeating("SpawnBall", 22f, 6f);
			InvokeRepeating("SpawnBall", 36f, 6f);
		}

		private void OnDisable()
		{
			CancelInvoke();
		}

		private void SpawnBall()
		{
			// Integer range, so x is -2 to 2.
			float x = Random.Range(-2, 3);
			GameObject gameObject = Object.Instantiate(ball, new Vector3(x, ball.transform.position.y, ball.transform.position.z), ball.transform.rotation);
			gameObject.AddComponent<SelfDestruct>();
		}
	}
}
