/*
 * Gives the player back control after a level exit screen. Start caches the player's movement and
 * animator components, and Changer switches both back on, shows the text, and hides off and this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
    public class ExitLevl : MonoBehaviour
    {
        public GameObject off;
        public GameObject txt;

        Behaviour move;
        Behaviour anim;

        void Start ()
        {
            move = FD_References.Instance.Player.GetComponent<JudejimasMobile>();
            anim = FD_References.Instance.Žaidėjas.GetComponent<AnimatorControl>();
        }

        public void Changer ()  {
            move.enabled = true;
            anim.enabled = true;
            txt.GetComponent<Text>().enabled = true;
            off.SetActive(false);
            gameObject.SetActive(false);
        }		
    }
}
