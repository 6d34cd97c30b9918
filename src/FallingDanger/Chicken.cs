/*
 * Runs a chicken trap. While the player stays in the trigger, the chicken switches from the shared
 * Chicken animator to this object's own one. A coroutine arms the kill flag and later resets the
 * chicken.
 */
using System.Collections;
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class Chicken : MonoBehaviour
	{
		public GameObject chicken;

		/// <summary>
		/// Acts as a flag: 1 means armed, 0 means safe.
		/// </summary>
		public int change;

		private Animator animc;

		private Animator animb;

		private JudejimasMobile moveScript;

		private void OnEnable()
		{
			animc = FD_References.Instance.Chicken.GetComponent<Animator>();
			animb = gameObject.GetComponent<Animator>();
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
		}

		/// <summary>
		/// Each physics step the player stays inside starts another coroutine. The kill happens
		/// only after some coroutine has set change to 1, 0.4 s in.
		/// </summary>
		private void OnTriggerStay(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				Boom();
				StartCoroutine(MyCoroutine());
				if (change == 1 && moveScript != null)
				{
					moveScript.Kill();
				}
			}
		}

		private IEnumerator MyCoroutine()
		{
			yield return new WaitForSeconds(0.4f);
			change = 1;
			yield return change;
			// About 5 s after arming, the animators are swapped back. The chicken is toggled off
			// and on, and the flag is cleared.
			yield return new WaitForSeconds(5f);
			animc.enabled = true;
			animb.enabled = false;
			chicken.SetActive(false);
			chicken.SetActive(true);
			change = 0;
		}

		private void Boom()
		{
			animc.enabled = false;
			animb.enabled = true;
		}
	}
}
