using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// Shakes this object (the camera) while shakeDuration lasts, then puts it back.
	/// </summary>
	public class PerlinShake : MonoBehaviour
	{
		public static float shakeDuration;

		public float magnitude = 0.1f;
		public float speed = 20f;

		private Vector3 restPosition;

		void OnEnable()
		{
			restPosition = transform.localPosition;
		}

		void Update()
		{
			if (shakeDuration > 0f)
			{
				float t = Time.time * speed;
				transform.localPosition = restPosition + new Vector3(Mathf.PerlinNoise(t, 0f) - 0.5f, Mathf.PerlinNoise(0f, t) - 0.5f, 0f) * 2f * magnitude;
				shakeDuration -= Time.deltaTime;
			}
			else
			{
				shakeDuration = 0f;
				transform.localPosition = restPosition;
			}
		}
	}
}
