/*
 * Sells the rocker skin for 50 gold from the shared GoldScript.gold balance. PirktiP deducts the
 * price when the balance is high enough and sets rockerOff to 1. Update then writes rockerOff to
 * the rockerIsjungtiPref key every frame, and RockerSkin and SpookySkin read that key to change
 * their entries. Once the flag is 1, the price image is hidden and the RockerB button is enabled.
 */
namespace FallingDanger
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RockerSkinPirkti : MonoBehaviour
    {
        public Text goldText;
        public Text goldTextEnd;
        public const int PRICE = 50;
        public int rockerOff;

        private Image image;
        private Button pirkti;

        private void Start()
        {
            rockerOff = PlayerPrefs.GetInt("rockerIsjungtiPref");

            pirkti = FD_References.Instance.RockerB.GetComponent<Button>();
            image = FD_References.Instance.Rocker50.GetComponent<Image>();

            // Shows the price as text, for example "50"; concatenating with the empty string turns
            // the int into a string.
            GetComponentInChildren<Text>().text = string.Empty + PRICE;

            rockerOff = PlayerPrefs.GetInt("rockerIsjungtiPref");
            if (rockerOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }
        }

        public void PirktiP()
        {
            // An equal balance is enough: 50 gold leaves 0 after the purchase, while 49 changes
            // nothing.
            if (GoldScript.gold >= PRICE)
            {
                pirkti.enabled = true;
                image.enabled = false;
                GoldScript.gold = GoldScript.gold - PRICE;
                SetGoldText();
                rockerOff = 1;
            }
        }

        private void Update()
        {
            // The flag is saved every frame, so a purchase reaches PlayerPrefs on the next Update;
            // before any purchase this just rewrites the value read in Start.
            PlayerPrefs.SetInt("rockerIsjungtiPref", rockerOff);
            if (rockerOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }
        }

        /// <summary>
        /// Both labels, goldText and goldTextEnd, get the same new balance.
        /// </summary>
        private void SetGoldText()
        {
            goldText.text = string.Empty + GoldScript.gold.ToString();
            goldTextEnd.text = string.Empty + GoldScript.gold.ToString();
        }
    }
}
