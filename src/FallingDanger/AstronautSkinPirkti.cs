/*
 * Sells the astronaut skin for 500 gold and keeps the purchase in PlayerPrefs under
 * astronautIsjungtiPref. Start loads the saved flag and looks up the AstronautB button and
 * Astronaut50 image via FD_References, PirktiP charges the gold and sets the flag, and Update
 * saves the flag every frame and keeps the bought state shown.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FallingDanger
{
    /** Astronauto desining pasirinkimo pirkimas
         * Kai nupirkta astronauto skinas, myglukas pasikeicia pavaidimui
    */
    public class AstronautSkinPirkti : MonoBehaviour
    {

        public static string PLAYERPREFS_KEY = "astronautIsjungtiPref";

        public const int PRICE = 500;

        public Text goldText;
        public Text goldTextEnd;

        public int astronautOff;

        private Image image;

        private Button pirkti;

        // Start is called before the first frame update
        void Start()
        {
            int astronautasPref = PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            pirkti = FD_References.Instance.AstronautB.GetComponent<Button>();
            image = FD_References.Instance.Astronaut50.GetComponent<Image>();

            GetComponentInChildren<Text>().text = String.Empty + PRICE;

            // A missing key reads as 0, so the skin stays unbought until a purchase has been
            // saved.
            astronautOff = PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            if (astronautOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }

        }

        public void PirktiP()
        {
            // Gold is only deducted when it covers the full price: 600 leaves 100, while 499
            // leaves both gold and flag untouched.
            if (GoldScript.gold >= PRICE)
            {
                pirkti.enabled = true;
                image.enabled = false;
                GoldScript.gold = GoldScript.gold - PRICE;
                SetGoldText();
                astronautOff = 1;
            }
        }

        void Update()
        {
            // The flag set by PirktiP reaches PlayerPrefs through this call on the next frame, and
            // Astronautskin reads it from there.
            PlayerPrefs.SetInt(PLAYERPREFS_KEY, astronautOff);

            if (astronautOff == 1)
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
