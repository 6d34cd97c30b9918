using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// Lifts the player off the board while enabled (after a spider has caught it).
	/// </summary>
	public class PlayerUp : MonoBehaviour
	{
		public float speed = 2f;

		void Update()
		{
			transform.position += Vector3.up * speed * Time.deltaTime;
		}
	}
}
