/*
 * Makes the default skin slot selectable without a purchase: Start always shows child 0 with
 * TAP_TO_SELECT_SKIN, and defaultB selects skin 1 and activates the ResetI object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FallingDanger
{
    public class Defaultskin : MonoBehaviour
    {

        private GameObject resetI;

        // Start is called before the first frame update
        void Start()
        {
            resetI = FD_References.Instance.ResetI;
            transform.GetChild(0).gameObject.GetComponent<Text>().text = SkinPasirinkimas.TAP_TO_SELECT_SKIN;
            transform.GetChild(0).gameObject.SetActive(true);
        }

        public void defaultB()
        {
            SkinPasirinkimas.skin = 1;
            resetI.SetActive(true);
        }

    }

}
