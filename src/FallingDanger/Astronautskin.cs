/*
 * Shows the astronaut skin slot's state each frame from the saved purchase flags and selects skin
 * 6 when pressed. The slot needs the angel skin bought first: until then child 0 is hidden and
 * child 1 shows BUY_PREVIOUS_FIRST. Once astronautIsjungtiPref is 1, child 1 shows
 * TAP_TO_SELECT_SKIN instead and the Button is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    public class Astronautskin : MonoBehaviour
    {

        private GameObject resetI;

        // Start is called before the first frame update
        void Start()
        {
            resetI = FD_References.Instance.ResetI;
        }

        // Update is called once per frame
        void Update()
        {

            int angelasPref = PlayerPrefs.GetInt("angelIsjungtiPref");

            if (angelasPref == 1)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.BUY_PREVIOUS_FIRST;
                transform.GetChild(1).gameObject.SetActive(true);
            }


            int astronautasPref = PlayerPrefs.GetInt("astronautIsjungtiPref");

            // This check runs after the angel one, so a bought astronaut skin overrides whatever
            // the angel branch set in the same frame.
            if (astronautasPref == 1)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.TAP_TO_SELECT_SKIN;
                transform.GetChild(1).gameObject.SetActive(true);
                GetComponent<Button>().enabled = true;
            }

        }

        public void astronautB()
        {
            SkinPasirinkimas.skin = 6;
            resetI.SetActive(true);
        }
    }

}
