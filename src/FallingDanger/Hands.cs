/*
 * On player contact this trap swaps animators, disabling an1 and enabling an2. Boom destroys the
 * trap's own GameObject.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class Hands : MonoBehaviour
	{
		private FallingStones ak;

		private Behaviour han;

		public Animator an1;

		public Animator an2;

		private void OnEnable()
		{
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				an1.enabled = false;
				an2.enabled = true;
			}
		}

		public void Boom()
		{
			Object.Destroy(gameObject);
		}
	}
}
