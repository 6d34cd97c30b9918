/*
 * Each frame eases this object's Y scale toward 0.1 and its Y position toward 0.47, at a rate of
 * speed times the fixed timestep.
 */
using UnityEngine;

namespace FallingDanger {
	public class PlayerCollide : MonoBehaviour {
		public float speed;
		
		void Update () {
			transform.localScale = Vector3.Lerp (transform.localScale, new Vector3 (transform.localScale.x, 0.1f, transform.localScale.z), speed * Time.fixedDeltaTime);
			transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x, 0.47f, transform.position.z), speed * Time.fixedDeltaTime);
		}
	}
}
