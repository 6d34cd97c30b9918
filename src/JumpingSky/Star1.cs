/*
 * A star that fades in over 1 to 3 seconds and passes OnTweenFinished to LightUp as the callback,
 * which starts a flicker between alpha 0.5 and 1.
 */
using UnityEngine;

namespace JumpingSky {
	public class Star1 : AbstractBgItem {

		public float RangeX;
		public float RangeY;

		void Start() {
			EventDelegate tweenFinished= new EventDelegate (OnTweenFinished);
			LightUp(0f, 1f, Random.Range(1f, 3f), 1, tweenFinished);
			SetScale();
		}
		
		void Update() {
		}
		
		void OnTweenFinished() {
			// Integer Random.Range excludes its max, so this duration is always 1 second.
			Flicker(0.5f, 1f, Random.Range(1, 2));
		}
		
		public override void SetPosition(float x, float y) {
			gameObject.transform.position = new Vector3(x, y);
		}
		
		public override void SetAlpha() {
			
		}
		
		public override void SetScale() {
			float scale = Random.Range(0.5f, 1f);
			gameObject.transform.localScale = new Vector3(scale, scale);
		}
	}
}
