/*
 * Spider hazard that lifts the player away. When the player touches it, it destroys the SpiderLvl
 * spawner, swaps an1 for an2 and disables the zaid collider. PlayerUp then stops the player's
 * movement, marks the player dead and enables the PlayerUp behaviour, and Update raises the
 * spider.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Spider : MonoBehaviour
	{
		public Collider zaid;

		Behaviour playerUp;

		FallingStones ak;

		Behaviour spi;


		public Animator an1;
		public Animator an2;
		bool up;
		float speed;
		JudejimasMobile playerMove;

		void OnEnable ()
		{
			up = false;

			ak = FallingStones.Instance;

			spi = FD_References.Instance.Lvl24.GetComponent<SpiderLvl>();

			playerUp = FD_References.Instance.Player.GetComponent<PlayerUp>();

			playerMove = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
		}

		void OnTriggerEnter (Collider col)
		{
			if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				Destroy(spi);
				an1.enabled = false;
				an2.enabled = true;
				zaid.enabled = false;
			}
		}

		void Update ()
		{
			if (up == true)
			{
				an2.enabled = false;
				// The Lerp factor grows by 0.006 each frame. Starting from 0, it reaches 1 after
				// about 167 frames, and the spider then stays exactly at height 15.
				transform.position = Vector3.Lerp(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y,
						gameObject.transform.position.z), new Vector3(gameObject.transform.position.x, 15,
						gameObject.transform.position.z), speed = speed + (0.006f));
			}
		}

		public void PlayerUp ()
		{
			playerMove.enabled = false;
			playerMove.dead = true;
			up = true;
			playerUp.enabled = true;
		}
	}
}
