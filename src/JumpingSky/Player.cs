/*
 * Drives the character in PLAYING and REPLAY states: each frame it reads taps, clamps x, and while
 * falling casts a ray downward to find a leaf to land on. The tapped half of the screen and the
 * side the character stands on pick a jump left, up or right. A jump makes the collider a trigger,
 * and entering a CheckFall trigger turns the jump into a fall with a solid collider. Landing
 * scores, shakes the leaf, spawns water and strips colliders from leaves left below. A rocket
 * pickup starts a longer upward flight that only CheckFall triggers met after rockettime can end.
 * isClick blocks further taps from a jump until the next landing.
 */
using UnityEngine;
using System.Collections;

using Spine.Unity;
using PigeonCoopToolkit.AllTheTags;
using System.Collections.Generic;

namespace JumpingSky
{
	public class Player : MonoBehaviour
	{

		public GameObject Rocket;
		public float speedjumpY;
		public float speedjumpX;
		public float MinX;
		public float MaxX;
		public float rockettime;
		public SkeletonAnimation Animation;
		public SkeletonAnimation Animationshadow;
		public Transform bottomPoint;
		public Transform deletePoint;
		public Transform pausePoint;
		public WorldController World;
		public LayerMask layerMaskFall;
		public LayerMask layerMaskDelete;
		public SpriteRenderer shadow;
		public SpriteRenderer rocket;
		public SpriteRenderer rocket1;
		public bool isRocket;
		public bool isRocketFall;
		public bool isClick;
		/// <summary>
		/// Counts accepted taps: the first two drive the tutorial hints, and TreeManager compares
		/// it with stepforRocket and sets it to 0 when it places a rocket.
		/// </summary>
		public int countStep;
		public MuicControll music;


		/// <summary>
		/// The "leaf2" child of the leaf last landed on; used to detect the character stuck below
		/// it.
		/// </summary>
		private Transform lastLeafStandPos;
		private Rigidbody2D rigid2d_;
		private Collider2D collider2d_;
		private bool isJump;
		private bool isFall;
		private bool isRight;
		private bool clickSide;
		private ArrayList ArrClounds;
		private ArrayList ArrStars;
		private ArrayList ArrPlanet;

		// Use this for initialization
		void Start ()
		{
			rigid2d_ = GetComponent<Rigidbody2D> ();
			collider2d_ = GetComponent<Collider2D> ();
			// SetUp writes rigid2d_.velocity, so it must run after these lookups.
			SetUp ();
		}

		/// <summary>
		/// Resets the flags and stops the body, shows animation 0 and makes the shadow opaque;
		/// countStep and the collider's trigger setting are not reset.
		/// </summary>
		public void SetUp ()
		{
			isJump = false;
			isFall = false;
			isRight = false;
			isClick = false;
			isRocket = false;
			isRocketFall = false;
			rigid2d_.velocity = Vector2.zero;
			World.ChangeAnimationById (0);
			shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 1f);
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (World.State == WorldController.GameSate.PLAYING || World.State == WorldController.GameSate.REPLAY) {
				Controll ();
				CheckRightPosition ();
				if (isFall) {
					checkCollistion ();
				}
			}
		}

		void FixedUpdate ()
		{
		}

		public void CheckRightPosition ()
		{
			var posX = transform.position.x;
			if (posX > MaxX) {
				transform.position = new Vector3 (MaxX, transform.position.y, transform.position.z);
			}
			if (posX < MinX) {
				transform.position = new Vector3 (MinX, transform.position.y, transform.position.z);
			}
			if (isFall && lastLeafStandPos != null) {
				// A falling body below the last leaf with zero velocity has stopped; FallDown
				// pushes it down again.
				if (transform.position.y < lastLeafStandPos.position.y && rigid2d_.velocity == Vector2.zero) {
					print ("STUCKKKKKKKKKKKKKK");
					FallDown ();
				}
			}
			// isRight only changes when the character is not jumping, so during a jump it still
			// holds the side the jump began on.
			if (!isJump) {
				if (posX >= 0) {
					isRight = true;
				} else {
					isRight = false;
				}
			}
		}

		public void Controll ()
		{
			// isClick is set by every jump and cleared only in checkCollistion, so only one jump
			// starts per landing.
			if (Input.GetMouseButtonDown (0) && !isClick) {
				if (World.State == WorldController.GameSate.REPLAY) {
					// A tap in REPLAY resumes play and is then handled in the same frame as a
					// jump.
					World.State = WorldController.GameSate.PLAYING;
					World.HideTapPause ();
				}
				if (World.State == WorldController.GameSate.PLAYING) {
					var clickPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					var pauseworldpoint = Camera.main.ScreenToWorldPoint (pausePoint.position);
					// Taps that Contant.checkClick matches to the pause button's converted
					// position, raised by 11.5, do not jump.
					if (!Contant.checkClick (clickPos, new Vector3 (pauseworldpoint.x, pauseworldpoint.y + 11.5f, 0), 1f, 1f)) {

						World.HideHighScore ();
						// A tap on the half opposite the character jumps across, and a tap on its
						// own half jumps straight up; for example, standing right and tapping at x
						// = -1 gives JumpLeft. clickSide keeps the tapped half, with true meaning
						// right.
						if (clickPos.x < 0 && isRight) {
							JumpLeft ();
							clickSide = false;
						} else if (clickPos.x < 0 && !isRight) {
							JumpUp ();
							clickSide = false;
						} else if (clickPos.x >= 0 && isRight) {
							JumpUp ();
							clickSide = true;
						} else if (clickPos.x >= 0 && !isRight) {
							JumpRight ();
							clickSide = true;
						}

						World.HideTap ();
						// After the first tap, Tap3 or Tap4 is shown by the tag of arrLeaf[1]; the
						// second tap hides it.
						if (countStep == 0) {
							if (World.arrLeaf [1] != null) {
								if (World.arrLeaf [1].HasTag ("lleft")) {
									print ("left1");
									World.Tap3.SetActive (true);
								} else if (World.arrLeaf [1].HasTag ("lright")) {
									print ("right1");
									World.Tap4.SetActive (true);
								}
							}
						} else if (countStep == 1) {
							if (World.arrLeaf [1] != null) {
								if (World.arrLeaf [1].HasTag ("lleft")) {
									World.Tap3.SetActive (false);
								} else if (World.arrLeaf [1].HasTag ("lright")) {
									World.Tap4.SetActive (false);
								}
							}
						}
						// Incremented even when a jump method returned early during a rocket
						// flight.
						countStep++;
					}
				}
			}
		}


		/// <summary>
		/// Keeps horizontal velocity, clears the vertical part and pushes up with 1.25 ×
		/// speedjumpY. Unlike the other jumps, it has no guard against an active rocket.
		/// </summary>
		public void JumpUpRocket ()
		{
			collider2d_.isTrigger = true;
			isJump = true;
			isClick = true;
			isRocket = true;
			World.ChangeAnimationById (3);
			shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 0f);
			rocket.color = new Color (rocket.color.r, rocket.color.g, rocket.color.b, 1f);
			rocket1.color = new Color (rocket.color.r, rocket.color.g, rocket.color.b, 1f);
			rigid2d_.velocity = new Vector2 (rigid2d_.velocity.x, 0f);
			rigid2d_.AddForce (new Vector2 (0, speedjumpY * 1.25f));
			StartCoroutine (EndRocket ());
		}

		IEnumerator EndRocket ()
		{
			// Only after this wait can a CheckFall trigger end the flight, through
			// OnTriggerEnter2D.
			yield return new WaitForSeconds (rockettime);
			isRocketFall = true;
		}

		public bool getFall ()
		{
			return isFall;
		}


		/// <summary>
		/// isRocket stays true until checkCollistion, so the DeleteCollider call there still scores
		/// the leaves passed.
		/// </summary>
		public void FallDownRocket ()
		{
			collider2d_.isTrigger = false;
			isJump = false;
			isFall = true;
			World.ChangeAnimationById (2);
			rocket.color = new Color (rocket.color.r, rocket.color.g, rocket.color.b, 0f);
			rocket1.color = new Color (rocket.color.r, rocket.color.g, rocket.color.b, 0f);
			rigid2d_.velocity = new Vector2 (0, 0);
			rigid2d_.AddForce (new Vector2 (0, -speedjumpY));
		}

		/// <summary>
		/// Removes colliders of leaves more than 2 units below the character; during a rocket every
		/// leaf passed below also scores once, while its collider still exists. A leaf handled as
		/// more than 2 units below is not handled again as merely below.
		/// </summary>
		public void DeleteCollider () // xóa lá cây mà bắn trúng hoặc vượt quá nhân vật 2m
		{
			float posFloor = transform.position.y;
			foreach (var item in World.arrLeaf) {
				// Entries that are null or lack a "colider" or "checkPoint" child throw on
				// .gameObject and are skipped by the catch.
				try {
					if (item.transform.position.y < posFloor - 2) {
						if (item.transform.Find ("colider").gameObject.GetComponent<Collider2D> () != null && isRocket) {
							World.UpdateScore ();
						}
						Destroy (item.transform.Find ("colider").gameObject.GetComponent<Collider2D> ());
						Destroy (item.transform.Find ("checkPoint").gameObject.GetComponent<Collider2D> ());
					} else if (item.transform.position.y < posFloor && isRocket) {
						if (item.transform.Find ("colider").gameObject.GetComponent<Collider2D> () != null && isRocket) {
							World.UpdateScore ();
						}
						Destroy (item.transform.Find ("checkPoint").gameObject.GetComponent<Collider2D> ());
					}
				} catch {
				}
			}
		}

		/// <summary>
		/// Jump up.
		/// </summary>
		public void JumpUp ()
		{
			print ("jump up");
			if (isRocket) {
				return;
			}
			// As a trigger the collider does not collide during the ascent; the fall methods turn
			// it solid again so the character can land.
			collider2d_.isTrigger = true;
			isJump = true;
			isClick = true;
			World.ChangeAnimationById (4);
			shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 0f);
			// Clearing the velocity makes each jump force start from rest, so every jump reaches
			// the same height.
			rigid2d_.velocity = new Vector2 (0, 0);
			rigid2d_.AddForce (new Vector2 (0, speedjumpY));
			// A 0.01-unit upward ray from bottomPoint finds the leaf being left, if any, and
			// shakes it; that leaf's parent needs a "leaf2" child with LeafController.
			RaycastHit2D raycast = Physics2D.Raycast (bottomPoint.position, Vector2.up, 0.01f, layerMaskFall);
			if (raycast.collider != null && isJump) {
				raycast.collider.gameObject.transform.parent.Find ("leaf2").GetComponent<LeafController> ().ShakeLeaf ();
			}
			music.playSound (1);
		}

		public void JumpLeft ()
		{
			if (isRocket) {
				return;
			}

			print ("jump left");
			collider2d_.isTrigger = true;
			isJump = true;
			isClick = true;
			World.ChangeAnimationById (4);
			shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 0f);
			rigid2d_.velocity = new Vector2 (0, 0);
			// Sideways force is speedjumpX / 0.95, for example 100 → about 105.3, pointing left.
			rigid2d_.AddForce (new Vector2 (-speedjumpX / 0.95f, speedjumpY));
			RaycastHit2D raycast = Physics2D.Raycast (bottomPoint.position, Vector2.up, 0.01f, layerMaskFall);
			if (raycast.collider != null && isJump) {
				raycast.collider.gameObject.transform.parent.Find ("leaf2").GetComponent<LeafController> ().ShakeLeaf ();
			}
			music.playSound (1);

		}

		public void JumpRight ()
		{

			if (isRocket) {
				return;
			}

			print ("jump right");
			collider2d_.isTrigger = true;
			isJump = true;
			isClick = true;
			World.ChangeAnimationById (4);
			shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 0f);
			rigid2d_.velocity = new Vector2 (0, 0);
			// Mirror of JumpLeft with the sideways force pointing right.
			rigid2d_.AddForce (new Vector2 (speedjumpX / 0.95f, speedjumpY));
			RaycastHit2D raycast = Physics2D.Raycast (bottomPoint.position, Vector2.up, 0.01f, layerMaskFall);
			if (raycast.collider != null && isJump) {
				raycast.collider.gameObject.transform.parent.Find ("leaf2").GetComponent<LeafController> ().ShakeLeaf ();
			}
			music.playSound (1);
		}

		public void FallDown ()
		{
			World.ChangeAnimationById (2);
			rigid2d_.velocity = new Vector2 (0, 0);
			// Downward force is 0.8 × speedjumpY; isFall turns on the landing check in Update.
			rigid2d_.AddForce (new Vector2 (0, -speedjumpY * 0.8f));
			collider2d_.isTrigger = false;
			isJump = false;
			isFall = true;
		}

		public void FallLeft ()
		{
			World.ChangeAnimationById (2);
			rigid2d_.velocity = new Vector2 (0, 0);
			// Sideways push is 1.4 × speedjumpX, for example 100 → 140, with the same downward
			// force as FallDown.
			rigid2d_.AddForce (new Vector2 (-speedjumpX * 1.4f, -speedjumpY * 0.8f));
			collider2d_.isTrigger = false;
			isJump = false;
			isFall = true;
		}

		public void FallRight ()
		{
			World.ChangeAnimationById (2);
			rigid2d_.velocity = new Vector2 (0, 0);
			rigid2d_.AddForce (new Vector2 (speedjumpX * 1.4f, -speedjumpY * 0.8f));
			collider2d_.isTrigger = false;
			isJump = false;
			isFall = true;
		}

		public void Dead ()
		{
			print ("dead");
			shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 0f);
			rigid2d_.velocity = new Vector2 (0, 0);
			// Adds a TweenPosition with a target 10 units below the current position over 1
			// second, along a curve that dips to -0.4 before reaching 1.
			TweenPosition move = gameObject.AddComponent<TweenPosition> ();
			move.animationCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, -0.4f), new Keyframe (1, 1));
			move.from = new Vector3 (transform.position.x, transform.position.y);
			move.to = new Vector3 (transform.position.x, transform.position.y - 10);
			move.duration = 1;
			move.PlayForward ();
		}

		public void checkCollistion ()
		{
			// Landing ray: up to 0.8 units down from bottomPoint on layerMaskFall.
			RaycastHit2D raycast = Physics2D.Raycast (bottomPoint.position, Vector2.down, 0.8f, layerMaskFall);
			if (raycast.collider != null && isFall) {
				isClick = false;
				isFall = false;
				World.UpdateScore ();
				World.ChangeAnimationById (0);
				// DeleteCollider runs before isRocket is cleared so the leaves passed during a
				// rocket flight still score.
				DeleteCollider ();
				isRocket = false;
				shadow.color = new Color (shadow.color.r, shadow.color.g, shadow.color.b, 1f);

				raycast.collider.gameObject.transform.parent.Find ("leaf2").GetComponent<LeafController> ().ShakeLeaf ();
				raycast.collider.gameObject.transform.parent.Find ("leaf2").GetComponent<LeafController> ().CreateWater ();

				lastLeafStandPos = raycast.collider.gameObject.transform.parent.Find ("leaf2");
			}
		}


		void OnTriggerEnter2D (Collider2D col)
		{

			// Destroying the CheckFall collider stops the same marker from firing again. The fall
			// direction follows from clickSide and the side the jump began on: a tap on the
			// character's own side falls straight down, a tap across falls toward the tapped side
			// (isRight false, clickSide true → FallRight).
			if (col.gameObject.HasTagEndingWith ("CheckFall") && !isRocket) {
				
				Destroy (col);
				if (clickSide && isRight) {
					FallDown ();
				} else if (clickSide && !isRight) {
					FallRight ();
				} else if (!clickSide && isRight) {
					FallLeft ();
				} else if (!clickSide && !isRight) {
					FallDown ();
				}
			} else if (col.gameObject.HasTagEndingWith ("CheckFall") && isRocketFall) {
				isRocketFall = false;
				FallDownRocket ();
			}
				

			// Gold removes the whole pickup, raises the diamond count and plays sound 3.
			if (col.gameObject.HasTagEndingWith ("ItemGold")) {
				Destroy (col.gameObject);
				World.UpdateDiamond ();
				music.playSound (3);
			}

			// A rocket pickup starts the flight and plays sound 2; clickSide is set to false.
			if (col.gameObject.HasTagEndingWith ("ItemRocket")) {
				JumpUpRocket ();
				clickSide = false;
				Destroy (col.gameObject);
				music.playSound (2);
			}
		}
			


	}
}
