/*
 * Sells the beach skin for 25 gold and keeps the purchase in PlayerPrefs under the literal key
 * beachIsjungtiPref. Start loads the saved flag and finds the BeachB button and Beach50 image
 * through FD_References, PirktiP charges the gold and sets the flag, and Update saves the flag
 * every frame and reapplies the bought look.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    /** Beach desining pasirinkimo pirkimas
         * Kai nupirkta beacho skinas, myglukas pasikeicia pavaidimui
    */
    public class BeachSkinPirkti : MonoBehaviour
    {

        public const int PRICE = 25;

        public Text goldText;
        public Text goldTextEnd;

        public int beachOff;

        private Image image;

        private Button pirkti;

        // Start is called before the first frame update
        void Start()
        {
            int beachasPref = PlayerPrefs.GetInt("beachIsjungtiPref");           

            // The key is written as a literal here, in Update and in Beachskin, so all three must
            // match; a missing key reads as 0.
            beachOff = PlayerPrefs.GetInt("beachIsjungtiPref");

            pirkti = FD_References.Instance.BeachB.GetComponent<Button>();
            image = FD_References.Instance.Beach50.GetComponent<Image>();

            GetComponentInChildren<Text>().text = String.Empty + PRICE;

            if (beachOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }

        }

        public void PirktiP()
        {
            // Gold is only deducted when it covers the price: 40 leaves 15, while 24 leaves gold
            // and flag unchanged.
            if (GoldScript.gold >= PRICE)
            {
                pirkti.enabled = true;
                image.enabled = false;
                GoldScript.gold = GoldScript.gold - PRICE;
                SetGoldText();
                beachOff = 1;
            }
        }

        void Update()
        {

            // PirktiP only sets the field, and this call stores it, which is where Beachskin picks
            // it up.
            PlayerPrefs.SetInt("beachIsjungtiPref", beachOff);

            if (beachOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }

        }

        void SetGoldText()
        {
            goldText.text = string.Empty + GoldScript.gold.ToString();
            goldTextEnd.text = string.Empty + GoldScript.gold.ToString();
        }
    }

}
