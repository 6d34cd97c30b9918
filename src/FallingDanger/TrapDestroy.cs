/*
 * Runs a trap's life on a timer. It plays TrapAll on start, switches to TrapDestroy at 9.5
 * seconds, and at 10 seconds destroys trap and disables its own collider. Catching the player
 * stops their movement, plays TrapCatch and destroys trap after 1.25 seconds. Movement stays off
 * until the player leaves the trigger.
 */
using UnityEngine;

namespace FallingDanger
{
    public class TrapDestroy : MonoBehaviour
    {
        public float time;
        public GameObject trap;
        Animation anim;

        Behaviour moveScript;

        BoxCollider collid;

        void Start()
        {
            anim = GetComponent<Animation>();
            anim.Play("TrapAll");
            moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
            collid = GetComponent<BoxCollider>();
        }

        void Update()
        {

            time += Time.deltaTime;

            if (time >= 9.5f)
            {
                anim.Play("TrapDestroy");
            }

            if (time >= 10f)
            {
                Destroy(trap);
                collid.enabled = false;
            }

        }

        void OnTriggerEnter(Collider col)
        {

            if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Žaidėjas"))
            {
                // Setting the timer to -10 pushes the timed teardown back to 19.5 and 20 seconds
                // after the catch.
                time = -10f;
                moveScript.enabled = false;
                anim.Play("TrapCatch");
                Destroy(trap, 1.25f);
            }
        }

        void OnTriggerExit(Collider col)
        {
            if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Žaidėjas"))
            {
                moveScript.enabled = true;
            }
        }
    }
}
