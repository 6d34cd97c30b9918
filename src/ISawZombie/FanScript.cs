/*
 * Sets a fan's visuals and wind from fanOn. Start applies the initial value, and FanSwitch sets
 * fanOn and calls switchFan again when it is hit.
 */
namespace ISawZombie
{
    using UnityEngine;

    public class FanScript : MonoBehaviour
    {
        public bool fanOn;
        public GameObject fanAnimation;
        public GameObject fanSwitch;
        public GameObject fanWind;

        private void Start()
        {
            switchFan();
        }

        private void Update()
        {
        }

        public void switchFan()
        {
            // When off, the switch sprite is flipped vertically and the wind object is hidden.
            // When on, rotation starts through the canRotate bool, the sprite is unflipped and the
            // wind is shown. The off branch does not reset canRotate.
            if (fanOn == false)
            {
                fanSwitch.GetComponent<SpriteRenderer>().flipY = true;
                fanWind.SetActive(false);
            }
            else
            {
                fanAnimation.GetComponent<Animator>().SetBool("canRotate", true);
                fanSwitch.GetComponent<SpriteRenderer>().flipY = false;
                fanWind.SetActive(true);
            }
        }
    }
}
