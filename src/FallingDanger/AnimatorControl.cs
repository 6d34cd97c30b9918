/*
 * Turns this object to face one of four yaws, from the "left", "right", "down" and "up" buttons or
 * from a quick touch swipe. Each frame it also copies justJump from the JudejimasMobile on
 * thePlayer into the Animator's "Jump" bool, so OnEnable must run before Update.
 */
using UnityEngine;

namespace FallingDanger
{
	public class AnimatorControl : MonoBehaviour
	{
		/// <summary>
		/// A swipe counts only if the finger lifts within maxSwipeTime seconds and moves more than
		/// minSwipeDist screen pixels.
		/// </summary>
		private float fingerStartTime, maxSwipeTime = 0.5f, minSwipeDist = 50f;
		private Vector2 fingerStartPos = Vector2.zero;
		/// <summary>
		/// One start state serves every touch: each Began overwrites it.
		/// </summary>
		private bool isSwipe;
		Animator anim;
		public GameObject thePlayer;
		public AudioSource jumpSource;
		public AudioClip jumpClip;
		JudejimasMobile judėjimasScript;

		void OnEnable ()
		{
			anim = gameObject.GetComponent<Animator> ();
			judėjimasScript = thePlayer.GetComponent<JudejimasMobile> ();
		}

		// Update is called once per frame
		void Update ()
		{
			// Set both ways every frame, so the bool tracks justJump exactly.
			if (judėjimasScript.justJump) {
				anim.SetBool ("Jump", true);
			} else {
				anim.SetBool ("Jump", false);
			}

			// If several buttons fire in one frame, the last one checked wins.
			if (Input.GetButtonDown ("left")) {
				gameObject.transform.rotation = Quaternion.Euler (0, 90, 0);
			}
			if (Input.GetButtonDown ("right")) {
				gameObject.transform.rotation = Quaternion.Euler (0, -90, 0);
			}
			if (Input.GetButtonDown ("down")) {
				gameObject.transform.rotation = Quaternion.Euler (0, 0, 0);
			}
			if (Input.GetButtonDown ("up")) {
				gameObject.transform.rotation = Quaternion.Euler (0, 180, 0);
			}

			if (Input.touchCount > 0)
			{
				// Moved and Stationary phases are not handled, so only the start and end points
				// matter.
				foreach (Touch touch in Input.touches)
				{
					switch (touch.phase)
					{
						case TouchPhase.Began:
							/* this is a new touch */
							isSwipe = true;
							fingerStartTime = Time.time;
							fingerStartPos = touch.position;
							break;
						case TouchPhase.Canceled:
							/* The touch is being canceled */
							isSwipe = false;
							break;
						case TouchPhase.Ended:
							float gestureTime = Time.time - fingerStartTime;
							float gestureDist = (touch.position - fingerStartPos).magnitude;

							if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
							{
								Vector2 direction = touch.position - fingerStartPos;
								Vector2 swipeType = Vector2.zero;

								// The longer axis decides the direction; a drag of (120, -40)
								// gives swipeType (1, 0), a right swipe and yaw -90. Equal axes
								// count as vertical.
								if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
								{
									// the swipe is horizontal:
									swipeType = Vector2.right * Mathf.Sign(direction.x);
								}
								else
								{
									// the swipe is vertical:
									swipeType = Vector2.up * Mathf.Sign(direction.y);
								}

								if (swipeType.x < 0)
								{
									// swipe left
									gameObject.transform.rotation = Quaternion.Euler (0, 90, 0);
								}
								if (swipeType.x > 0)
								{
									// swipe right
									gameObject.transform.rotation = Quaternion.Euler (0, -90, 0);
								}
								if (swipeType.y < 0)
								{
									// swipe down
									gameObject.transform.rotation = Quaternion.Euler (0, 0, 0);
								}
								if (swipeType.y > 0)
								{
									// swipe up
									gameObject.transform.rotation = Quaternion.Euler (0, 180, 0);
								}
							}
							break;
					}
				}
			}
		}

		public void PlayJumpSound ()
		{
			jumpSource.PlayOneShot (jumpClip, 1);
		}
	}
}
