/*
 * A planet decoration that, on start, fades its alpha from 0 to 1 over a random 1 to 3 seconds and
 * scales itself to a random 0.75 to 1.
 */
using UnityEngine;

namespace JumpingSky {
	public class Plannet : AbstractBgItem {

		public float RangeX;
		public float RangeY;

		void Start() {
			LightUp(0f, 1f, Random.Range(1f, 3f), 1, null);
			SetScale();
		}

		void OnTweenFinished() {
			Flicker(0.5f, 1f, Random.Range(1f, 2f));
		}

		public override void SetPosition(float x, float y) {
			gameObject.transform.position = new Vector3(x, y);
		}
		
		public override void SetAlpha() {
			
		}
		
		public override void SetScale() {
			float scale = Random.Range(0.75f, 1f);
			gameObject.transform.localScale = new Vector3(scale, scale);
		}
	}
}
