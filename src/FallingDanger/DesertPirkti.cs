/*
 * Sells the desert map for 25 gold from the shared GoldScript.gold balance and keeps a bought flag
 * in PlayerPrefs under the key "dip". Start reads the flag to restore the unlocked state, PirktiP
 * spends gold and sets the flag, and Update writes the flag back every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
    public class DesertPirkti : MonoBehaviour
    {
        public Text goldText;
        public Text goldTextEnd;
        public const int PRICE = 25;
        public static string PLAYERPREFS_KEY = "dip";

        public int dOff;

        private Image image;
        private Button pirkti;



        void Start()
        {


            pirkti = FD_References.Instance.Desert.GetComponent<Button>();
            image = FD_References.Instance.Desert100.GetComponent<Image>();
            PlayerPrefs.GetInt(PLAYERPREFS_KEY);
            dOff = PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            // Only 1 unlocks; a missing key reads as 0, so the button and lock image keep their
            // scene setup.
            if (dOff == 1)
            {
                pirkti.enabled = true;
                image.enabled = false;
            }


        }

        public void PirktiP()
        {
            // With 30 gold a purchase leaves 5; with 24 gold nothing changes.
            if (GoldScript.gold >= PRICE)
            {
                GoldScript.gold -= PRICE;
                SetGoldText();
                pirkti.enabled = true;
                image.enabled = false;
                dOff = 1;
            }
        }

        void Update()
        {
            PlayerPrefs.SetInt(PLAYERPREFS_KEY, dOff);
        }

        private void SetGoldText()
        {
            goldText.text = string.Empty + GoldScript.gold.ToString();
            goldTextEnd.text = string.Empty + GoldScript.gold.ToString();
        }
    }
}
