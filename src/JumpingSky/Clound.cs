/*
 * A cloud that, on start, drifts between two random x values at its current local height, fades in
 * from 0 to 1, and takes a random size between 0.6 and 1.8.
 */
using UnityEngine;

namespace JumpingSky {
	public class Clound : AbstractBgItem {

		public float RangeX;
		public float RangeY;

		void Start() {
			MoveAround(new Vector2(Random.Range(-RangeX, RangeX), transform.localPosition.y), 
				new Vector2(Random.Range(-RangeX, RangeX), transform.localPosition.y), Random.Range(15, 20));
			LightUp(0f, 1f, Random.Range(1f, 3f), 1, null);
			SetScale();
		}

		void Update() {
		}

		public override void SetPosition(float x, float y) {
			gameObject.transform.position = new Vector3(x, y);
		}

		public override void SetAlpha() {

		}

		public override void SetScale() {
			float scale = Random.Range(0.6f, 1.8f);
			gameObject.transform.localScale = new Vector3(scale, scale);
		}
	}
}
