/*
 * Kills the player when an object tagged "Žaidėjas" enters this trigger.
 */
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;

namespace FallingDanger
{
	public class ChickenBlow : MonoBehaviour
	{
		private JudejimasMobile moveScript;

		private void OnEnable()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
		}

		private void OnTriggerEnter(Collider col)
		{
			if (Tags.HasTag(col.gameObject, "Žaidėjas") && moveScript != null)
			{
				moveScript.Kill();
			}
		}
	}
}
