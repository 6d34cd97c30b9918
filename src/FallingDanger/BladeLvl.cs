/*
 * Turns on both blade animators once the player's JudejimasMobile component is enabled. Nothing
 * here turns them off again.
 */
using UnityEngine;

namespace FallingDanger
{
	public class BladeLvl : MonoBehaviour
	{
		private Animator blade;

		private Animator blade1;

		private Behaviour judejimas;

		private void OnEnable()
		{
			blade = FD_References.Instance.Blade.GetComponent<Animator>();
			blade1 = FD_References.Instance.Blade1.GetComponent<Animator>();
			judejimas = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
		}

		private void Update()
		{
			if (judejimas.enabled)
			{
				blade.enabled = true;
				blade1.enabled = true;
			}
		}
	}
}
