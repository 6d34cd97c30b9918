/*
 * Kills the player when an object tagged Žaidėjas enters the light's trigger, if the movement
 * script was found. The blow animator is started either way.
 */
using UnityEngine;

namespace FallingDanger
{
    public class UFOlight : MonoBehaviour
    {
        public Animator blow;

        JudejimasMobile moveScript;

        void OnEnable()
        {
            moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
        }

        void OnTriggerEnter(Collider col)
        {
			if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Žaidėjas"))
			{
				if(moveScript != null)
				{
					moveScript.Kill();
				}

				blow.enabled = true;
			}
        }
    }
}
