/*
 * Outside a rocket flight, removes the collider of any object whose tag ends in CheckFall or
 * LeafCollider when it enters this trigger.
 */
using UnityEngine;

using Spine.Unity;
using PigeonCoopToolkit.AllTheTags;

namespace JumpingSky
{
	public class RocketControllrt : MonoBehaviour
	{
		public Player player;

		// Use this for initialization
		void Start ()
		{
		
		}

		// Update is called once per frame
		void Update ()
		{

		}

		void OnTriggerEnter2D (Collider2D col)
		{

			if (col.gameObject.HasTagEndingWith ("CheckFall") && !player.isRocket) {
				Destroy (col);
			}
			if (col.gameObject.HasTagEndingWith ("LeafCollider") && !player.isRocket) {
				Destroy (col);
			}
		}

	}
}
