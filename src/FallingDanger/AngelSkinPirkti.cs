/*
 * Sells the angel skin for 250 gold and keeps the purchase in PlayerPrefs. Start loads the saved
 * flag and finds the AngelB button and Angel50 image through FD_References, PirktiP charges the
 * gold and sets the flag, and Update writes the flag back each frame and reapplies the bought
 * look.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    /** Angelo desining pasirinkimo pirkimas
         * Kai nupirkta angelo skinas, myglukas pasikeicia pavaidimui
    */
    public class AngelSkinPirkti : MonoBehaviour
    {

        /// <summary>
        /// Astronautskin reads this same key by its literal string, so the two must stay equal.
        /// </summary>
        public static string PLAYERPREFS_KEY = "angelIsjungtiPref";

        public const int PRICE = 250;

        public Text goldText;
        public Text goldTextEnd;

        public int angelOff;

        private Image image;

        private Button pirkti;

        // Start is called before the first frame update
        void Start()
        {
            int angelasPref = PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            // PlayerPrefs.GetInt gives 0 for a missing key, so on a first run the skin counts as
            // not bought.
            angelOff = PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            pirkti = FD_References.Instance.AngelB.GetComponent<Button>();
            image = FD_References.Instance.Angel50.GetComponent<Image>();

            GetComponentInChildren<Text>().text = String.Empty + PRICE;

            if (angelOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }

        }

        public void PirktiP()
        {
            // Gold is taken only when it covers the whole price: 300 leaves 50, while 249 changes
            // neither gold nor the flag.
            if (GoldScript.gold >= PRICE)
            {
                pirkti.enabled = true;
                image.enabled = false;
                GoldScript.gold = GoldScript.gold - PRICE;
                SetGoldText();
                angelOff = 1;
            }
        }

        void Update()
        {

            // The flag set by PirktiP reaches PlayerPrefs only through this call, on the next
            // frame.
            PlayerPrefs.SetInt(PLAYERPREFS_KEY, angelOff);

            if (angelOff == 1)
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
