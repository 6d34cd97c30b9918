/*
 * A wind streak that schedules its own destruction after lifetime seconds, then moves over 0.8
 * seconds between two random points within -RangeX to RangeX and -RangeY to RangeY.
 */
using UnityEngine;

namespace JumpingSky {
	public class Wind : AbstractBgItem {

		public float RangeX;
		public float RangeY;

		void Start() {
			Delete();
			Move(new Vector2(Random.Range(-RangeX, RangeX), Random.Range(-RangeY, RangeY)), 
				new Vector2(Random.Range(-RangeX, RangeX), Random.Range(-RangeY, RangeY)), 0.8f);
		}

		public override void SetPosition(float x, float y) {
			gameObject.transform.position = new Vector3(x, y);
		}

		public override void SetAlpha() { }

		public override void SetScale() {
			transform.localScale = new Vector3();
		}
	}
}
