/*
 * Moves a UFO over the grid in alternating straight legs. It travels along x to a random column,
 * then along z to a random row, and fires shootBeam at the end of each leg. RandomX and RandomZ
 * set each new leg from the current position, and Update advances along it with Lerp.
 */
using UnityEngine;

namespace FallingDanger
{
	public class UFO : MonoBehaviour
	{
		public Vector3 startMarker;
		public Vector3 endMarker;
		public float xRan;
		public float zRan = -2;
		public float xSpeed;
		public float speed = 1;
		public float sTime;
		public Animator anim;
		public TriggerAnimator shootBeam;

		public Vector3 _startPos;

		void OnEnable ()
		{
			transform.position = _startPos;
			startMarker = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			RandomX();
		}

		void Update ()
		{
			if (xSpeed == 0)
			{
				xSpeed = 1;
			}

			// Dividing by the leg length keeps the speed in units per second: a 3-unit leg at
			// speed 1 takes 3 seconds. xSpeed holds the length from the previous frame, and the
			// check above turns a zero length into 1.
			sTime += Time.deltaTime / xSpeed / speed;

			xSpeed = Vector3.Distance(startMarker, endMarker);

			transform.position = Vector3.Lerp(startMarker, endMarker, sTime);

			// Lerp clamps to the end point, so the exact match comes when sTime reaches 1. Adding
			// 1 to xRan stops the check from matching again on the next frame.
			if (transform.position.x == xRan)
			{
				xRan = xRan + 1;
				RandomZ();

				//Shoot
				if (shootBeam != null)
				{
					shootBeam.Trigger();
				}

			}

			if (transform.position.z == zRan)
			{
				zRan = zRan + 1;
				RandomX();
				
				//Shoot
				if (shootBeam != null)
				{
					shootBeam.Trigger();
				}
			}

			if (sTime >= 1f)
			{
				sTime = 0;
			}
		}

		void RandomX ()
		{
			xRan = Random.Range(-2, 3);
			startMarker = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			endMarker = new Vector3(xRan, transform.position.y, transform.position.z);
		}

		void RandomZ ()
		{
			zRan = Random.Range(-2, 3);
			startMarker = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			endMarker = new Vector3(transform.position.x, transform.position.y, zRan);
		}
		void AnimOff ()
		{
			anim.enabled = false;
		}
	}
}
