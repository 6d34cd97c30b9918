/*
 * Turns the linked fan on when an object tagged balloon, blade or tennis ball collides with this
 * switch; the fan object must carry a FanScript.
 */
namespace ISawZombie
{
    using PigeonCoopToolkit.AllTheTags;
    using UnityEngine;

    public class FanSwitch : MonoBehaviour
    {
        public GameObject fan;

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            if (Tags.HasTag(coll.gameObject, "balloon") || Tags.HasTag(coll.gameObject, "blade")
                || Tags.HasTag(coll.gameObject, "tennis ball"))
            {
                Debug.Log("fan");
                // fanOn is only ever set to true here, so later hits just apply the on state
                // again.
                fan.GetComponent<FanScript>().fanOn = true;
                fan.GetComponent<FanScript>().switchFan();
            }
        }
    }
}
