/*
 * Burns zombie-tagged objects that enter this trigger. It marks their Zombie component dead when
 * one is present, deactivates the object and spawns zomebie_burn at its position.
 */
namespace ISawZombie
{
    using PigeonCoopToolkit.AllTheTags;
    using UnityEngine;

    public class ExplosionTrigger : MonoBehaviour
    {
        public GameObject zomebie_burn;

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (Tags.HasTag(other.gameObject, "zombie"))
            {
                // Tagged objects with no Zombie component are still removed; only the isDead flag
                // is skipped.
                if (other.gameObject.GetComponent<Zombie>() != null)
                {
                    other.gameObject.GetComponent<Zombie>().isDead = true;
                }
                other.gameObject.SetActive(false);
                // The position can still be read after SetActive(false), because deactivation
                // leaves the transform as it was.
                Instantiate(zomebie_burn, other.gameObject.transform.position, Quaternion.identity);
            }
        }
    }
}
