/*
 * Sells the spooky skin for 100 gold and stores its flag under PLAYERPREFS_KEY, which SpookySkin
 * reads. PirktiP charges the shared GoldScript.gold balance, hides the price image and price
 * label, and sets spookyOff to 1. Update saves that flag every frame and keeps the image hidden
 * and the SpookyB button enabled.
 */
namespace FallingDanger
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SpookySkinPirkti : MonoBehaviour
    {
        /// <summary>
        /// The key is public and static so other scripts can share this string.
        /// </summary>
        public static string PLAYERPREFS_KEY = "spookysIjungtiPref";
        public Text goldText;
        public Text goldTextEnd;
        public const int PRICE = 100;
        public int spookyOff;

        private Image image;
        private Button pirkti;

        private void Start()
        {
            PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            // A key that was never stored reads as 0, so the skin starts locked.
            spookyOff = PlayerPrefs.GetInt(PLAYERPREFS_KEY);

            pirkti = FD_References.Instance.SpookyB.GetComponent<Button>();
            image = FD_References.Instance.Spooky50.GetComponent<Image>();

            GetComponentInChildren<Text>().text = string.Empty + PRICE;

            // When the flag is already 1, the bought state is restored at once: the price image
            // and price label are hidden and the button is enabled.
            if (spookyOff == 1)
            {
                image.enabled = false;
                GetComponentInChildren<Text>().enabled = false;
                pirkti.enabled = true;
            }
        }

        public void PirktiP()
        {
            // A balance of exactly 100 is enough and leaves 0; below that nothing changes,
            // including the labels.
            if (GoldScript.gold >= PRICE)
            {
                pirkti.enabled = true;
                image.enabled = false;
                GetComponentInChildren<Text>().enabled = false;
                GoldScript.gold = GoldScript.gold - PRICE;
                SetGoldText();
                spookyOff = 1;
            }
        }

        private void Update()
        {
            // The flag is written every frame, so a purchase reaches PlayerPrefs on the next
            // frame. Unlike Start and PirktiP, this block does not hide the price label.
            PlayerPrefs.SetInt(PLAYERPREFS_KEY, spookyOff);
            if (spookyOff == 1)
            {
                image.enabled = false;
                pirkti.enabled = true;
            }
        }
        /// <summary>
        /// Shows the reduced balance on both gold labels.
        /// </summary>
        private void SetGoldText()
        {
            goldText.text = string.Empty + GoldScript.gold.ToString();
            goldTextEnd.text = string.Empty + GoldScript.gold.ToString();
        }
    }
}
