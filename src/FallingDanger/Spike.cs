/*
 * Kills the player when an object tagged Žaidėjas enters this trigger, as long as the player's
 * movement script was found on enable.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Spike : MonoBehaviour
	{
		JudejimasMobile moveScript;

		void OnEnable ()
		{
			moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
		}

		void OnTriggerEnter (Collider col)
		{
			if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				if (moveScript != null)
					moveScript.Kill();
			}
		}
	}
}
