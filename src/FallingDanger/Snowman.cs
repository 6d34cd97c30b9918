/*
 * End hands off from the first animator to the UFO behaviour and the second animator.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Snowman : MonoBehaviour
	{
		public Animator anim;
		public Animator anims;
		public Behaviour UFO;

		void End ()
		{
			anim.enabled = false;
			UFO.enabled = true;
			anims.enabled = true;
		}
	}
}
