using UnityEngine;

namespace FallingDanger {
	public class Susitraukti : MonoBehaviour {
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			// Eases the object toward y = -0.23, covering Time.deltaTime of the remaining gap each
			// frame.
			transform.position = Vector3.Lerp (gameObject.transform.position, new Vector3 (gameObject.transform.position.x, -0.23f, gameObject.transform.position.z), Time.deltaTime);
		}
	}
}
