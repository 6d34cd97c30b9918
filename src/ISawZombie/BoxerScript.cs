/*
 * When a tennis-ball-tagged collider first enters this trigger, pushes two linked bodies once:
 * dauDam gets a rightward impulse of 200 and topSwitch an upward impulse of 50.
 */
namespace ISawZombie
{
    using PigeonCoopToolkit.AllTheTags;
    using UnityEngine;
    
    public class BoxerScript : MonoBehaviour
    {
        public GameObject dauDam;
        public GameObject topSwitch;
        /// <summary>
        /// This latches after the first hit, so later balls that enter the trigger do not push
        /// again.
        /// </summary>
        private bool isPunched;
        

        private void Start()
        {
            isPunched = false;
            
        }

        private void Update()
        {
            
        }

        private void punch()
        {
            // Impulse mode applies the whole force at once; both objects need a Rigidbody2D,
            // otherwise GetComponent returns null and this line throws.
            dauDam.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
            topSwitch.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 50), ForceMode2D.Impulse);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (Tags.HasTag(other.gameObject, "tennis ball") && isPunched == false)
            {
                isPunched = true;
                 punch();   
            }
        }
    }
}
