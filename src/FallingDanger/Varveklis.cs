/*
 * Handles trigger contacts for a falling object. On touching something tagged "Grindys" it freezes
 * the body, starts the parent's Animator, swaps the plane for particles, sets a 0.2-second shake,
 * turns its collider off, enables audio and destroys varv after 7 seconds. On touching "Žaidėjas"
 * it kills the player and hides the plane.
 */
using UnityEngine;

namespace FallingDanger
{
    public class Varveklis : MonoBehaviour
    {
        public Collider coll;
        public Rigidbody rigb;
        public GameObject varv;
        public GameObject plane;
        public GameObject particles;

        private AudioSource mus;
        private Animator down;

        private JudejimasMobile moveScript;

        private void OnEnable()
        {
            // Looked up in OnEnable, so the parent's Animator and this object's AudioSource must
            // already exist.
            down = transform.parent.gameObject.GetComponent<Animator>();
            mus = gameObject.GetComponent<AudioSource>();
            moveScript = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
        }

        private void OnTriggerEnter(Collider col)
        {
            if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Grindys"))
            {
                down.enabled = true;

                rigb.isKinematic = true;
                plane.SetActive(false);
                particles.SetActive(true);

                Destroy(varv, 7f);
                PerlinShake.shakeDuration = 0.2f;
                // With the collider off, later contacts no longer reach this handler.
                coll.enabled = false;

                mus.enabled = true;
            }
            if (PigeonCoopToolkit.AllTheTags.Tags.HasTag(col.gameObject, "Žaidėjas"))
            {
                if (moveScript != null)
                {
                    moveScript.Kill();
                }

                plane.SetActive(false);
            }
        }
    }
}
