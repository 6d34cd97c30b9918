/*
 * Base for animated background decorations. Each helper builds a straight-line curve from
 * keyframes (0,0) and (1,1) and hands it, with this object, to the demo tween calls. Subclasses
 * supply the position, alpha and scale setters and call the helpers from their own Start.
 */
using UnityEngine;

namespace JumpingSky {
	public abstract class AbstractBgItem : MonoBehaviour {

		/// <summary>
		/// Seconds that Delete waits before destroying the object; the default of 0 adds no delay.
		/// </summary>
		public float lifetime = 0;

		public void Move(Vector2 Form, Vector2 To, float duration) {

			Keyframe[] allGraphKeyframes = new Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};

			demo.MoveDistant(gameObject, Form, To, duration, allGraphKeyframes, 1);
		}

		public void MoveAround(Vector2 Form, Vector2 To, float duration) {

			Keyframe[] allGraphKeyframes = new Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};

			// Move and MoveAround differ only in the final integer they pass to MoveDistant.
			demo.MoveDistant(gameObject, Form, To, duration, allGraphKeyframes, 2);
		}

		public void Delete() {
			Destroy(gameObject, lifetime);
		}

		public void Flicker(float from, float to, float duration) {

			Keyframe[] allGraphKeyframes = new Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};

			demo.ChangeAlpha (gameObject, from, to, duration, 0f, allGraphKeyframes, 2, null);
		}

		public void LightUp(float from, float to, float duration, int id, EventDelegate eventCallBack) {

			Keyframe[] allGraphKeyframes = new Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};
			// Unlike Flicker, the caller picks the id and may pass a callback, which Star1 uses to
			// chain a flicker.
			demo.ChangeAlpha (gameObject, from, to, duration, 0f, allGraphKeyframes, id, eventCallBack);
		}

		public abstract void SetPosition(float x, float y);

		public abstract void SetAlpha();

		public abstract void SetScale();
	}
}
