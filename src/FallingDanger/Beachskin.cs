/*
 * Updates the beach skin slot every frame from beachIsjungtiPref and selects skin 2 when pressed.
 * Once the flag is 1, child 0 is hidden, child 1 shows TAP_TO_SELECT_SKIN and the Button is
 * enabled; while it is 0 this code leaves the slot as it is.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    public class Beachskin : MonoBehaviour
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

            int beachPref = PlayerPrefs.GetInt("beachIsjungtiPref");

            if (beachPref == 1)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.TAP_TO_SELECT_SKIN;
                transform.GetChild(1).gameObject.SetActive(true);
                GetComponent<Button>().enabled = true;
            }
        }

        public void beachB()
        {
            SkinPasirinkimas.skin = 2;
            resetI.SetActive(true);
        }

    }

}
