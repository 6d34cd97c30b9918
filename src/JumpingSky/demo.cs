/*
 * Static helpers that each attach a new tween component to a GameObject, shape it with the given
 * keyframes and play it. PlayStyle 1 plays once, 2 ping-pongs and 3 loops; any other value leaves
 * the tween configured, with PlayForward not called.
 */
using UnityEngine;

namespace JumpingSky
{
	public class demo : MonoBehaviour {

		// Use this for initialization
		void Start () {
		}

		// Update is called once per frame
		void Update () {

		}

		/// <summary>
		/// From and to are offsets from the object's current local position, with z set to 0. At
		/// local (2,3), offsets (0,-1) and (0,1) tween from (2,2) to (2,4).
		/// </summary>
		public static void MoveDistant(GameObject TargetObject 
			, Vector2 FromDistant
			, Vector2 ToDistant
			, float duration
			, Keyframe[] arr
			, int PlayStyle){

			TweenPosition tp = TargetObject.AddComponent<TweenPosition> ();
			tp.animationCurve = new AnimationCurve (arr);
			tp.from = new Vector3 (TargetObject.transform.localPosition.x + FromDistant.x
				,TargetObject.transform.localPosition.y + FromDistant.y);

			tp.to = new Vector3 (TargetObject.transform.localPosition.x + ToDistant.x
				,TargetObject.transform.localPosition.y + ToDistant.y);

			tp.duration = duration;
			switch (PlayStyle) {
			case 1:
				tp.PlayForward ();
				break;
			case 2:
				tp.style = UITweener.Style.PingPong;
				tp.PlayForward ();
				break;
			case 3:
				tp.style = UITweener.Style.Loop;
				tp.PlayForward ();
				break;
			}
		}

		public static void MoveTo(GameObject TargetObject 
			, Vector2 From
			, Vector2 To
			, float duration
			, Keyframe[] arr
			, int PlayStyle,
		  	EventDelegate onFinished){

			TweenPosition tp = TargetObject.AddComponent<TweenPosition> ();
			tp.animationCurve = new AnimationCurve (arr);
			tp.from = new Vector3 (From.x
				,From.y);


			tp.to = new Vector3 (To.x
				,To.y);

			tp.duration = duration;
			// Clearing first leaves the given delegate as the only finish callback.
			tp.onFinished.Clear ();
			tp.onFinished.Add (onFinished);
			switch (PlayStyle) {
			case 1:
				tp.PlayForward ();
				break;
			case 2:
				tp.style = UITweener.Style.PingPong;
				tp.PlayForward ();
				break;
			case 3:
				tp.style = UITweener.Style.Loop;
				tp.PlayForward ();
				break;
			}
		}

		/// <summary>
		/// Tweens alpha between From and To after delay seconds; eventCallBack defaults to null.
		/// </summary>
		public static void ChangeAlpha(GameObject TargetObject
			, float From
			, float To
			, float duration
			, float delay
			, Keyframe[] arr
			, int PlayStyle
		, EventDelegate eventCallBack = null){

			TweenAlpha ply = TargetObject.AddComponent<TweenAlpha> ();
			ply.animationCurve = new AnimationCurve (arr);
			ply.from = From;
			ply.to = To;
			ply.delay = delay;
			ply.duration = duration;
			ply.onFinished.Clear ();
			ply.onFinished.Add (eventCallBack);
			switch (PlayStyle) {
			case 1:
				ply.PlayForward ();
				break;
			case 2:
				ply.style = UITweener.Style.PingPong;
				ply.PlayForward ();
				break;
			case 3:
				ply.style = UITweener.Style.Loop;
				ply.PlayForward ();
				break;
			}
		}
			
		/// <summary>
		/// Destroys the passed component, such as a finished tween, without touching its
		/// GameObject.
		/// </summary>
		public void DefaultOnFinish(Component component){
			Destroy (component);
		}
	}
}
