/*
 * Runs the section-select screen for four sections, whose buttons are sectionList entries 0 to 3.
 * Start greys the buttons of sections 2 to 4 whose bought flag in PlayerPrefs is 0, then centres
 * the scroll view on the last played section after a short delay. Clicking a section stores its
 * number in clickedSection, which the purchase dialog, buy and purchase-result handlers read
 * later. An unlocked section sets LevelScript's section id and loads LevelScene. A locked one
 * shows a toast or a purchase dialog. The soundOn preference sets the volume and the sound
 * button's sprite.
 */
using UnityEngine;
using ToastMessage = JumpingSky.ToastMessage;

namespace Hexapipe
{
    public class SectionScript : MonoBehaviour
    {
        public UIScrollView scrollView;

        /// <summary>
        /// Must hold at least four buttons, at index section number minus 1. Start and
        /// purchaseSection index 1 to 3 directly.
        /// </summary>
        public GameObject[] sectionList;

        public GameObject dialogPurchase, toast;

        public GameObject buttonSound;

        /// <summary>
        /// 0 means no section clicked yet. openSection1 to openSection4 set it to their section
        /// number.
        /// </summary>
        public int clickedSection = 0;

        private int soundOn = 1;

        void Start()
        {
            checkSoundState();

            // Section 1 is never greyed. The default and pressed colours are both set, so a locked
            // button stays grey while it is held down.
            if (PlayerPrefs.GetInt(Constant.BUY_SECTION_2, 0) == 0)
            {
                sectionList[1].GetComponent<UIButton>().defaultColor = Color.gray;
                sectionList[1].GetComponent<UIButton>().pressed = Color.gray;
            }

            if (PlayerPrefs.GetInt(Constant.BUY_SECTION_3, 0) == 0)
            {
                sectionList[2].GetComponent<UIButton>().defaultColor = Color.gray;
                sectionList[2].GetComponent<UIButton>().pressed = Color.gray;
            }

            if (PlayerPrefs.GetInt(Constant.BUY_SECTION_4, 0) == 0)
            {
                sectionList[3].GetComponent<UIButton>().defaultColor = Color.gray;
                sectionList[3].GetComponent<UIButton>().pressed = Color.gray;
            }

            clickedSection = 0;
            // Invoke finds the method by its name string, so renaming centerOnLastSection is not
            // caught at compile time.
            Invoke("centerOnLastSection", 0.2f);

            if (PlayerPrefs.GetInt("remove_ads", 0) == 0)
            {
            }
        }

        void centerOnLastSection()
        {
            // Converts the 1-based section id to an array index, then keeps it within the four
            // entries. For example, id 1 gives 0, and id 5 gives 4, which becomes 3.
            int lastSectionPlayed = LevelScript.getSectionID() - 1;
            if (lastSectionPlayed == 4)
            {
                lastSectionPlayed = 3;
            }
            if (lastSectionPlayed < 0)
            {
                lastSectionPlayed = 0;
            }
            // UICenterOnChild scrolls until the chosen section's transform sits at the view
            // centre.
            scrollView.GetComponent<UICenterOnChild>().CenterOn(sectionList[lastSectionPlayed].transform);
        }

        public void goToHome()
        {
            Application.LoadLevel("MenuScene");
        }

        public void changeSound()
        {

        }

        /// <summary>
        /// Sections 2 and 3 only show a toast naming the level to finish in the previous section.
        /// Only section 4 opens the dialog, and it fills in the price label. Clicking section 1, or
        /// a value of 0, does nothing.
        /// </summary>
        public void openDialogPurchase()
        {
            switch (clickedSection)
            {
                case 2:
                    toast.GetComponent<ToastMessage>().show("Complete Level 1-" + LevelScript.LEVELS_TO_UNLOCK_S2 + " First!");
                    break;
                case 3:
                    toast.GetComponent<ToastMessage>().show("Complete Level 2-" + LevelScript.LEVELS_TO_UNLOCK_S3 + " First!");
                    break;
                case 4:
                    dialogPurchase.GetComponent<UIScaleAnimation>().open();
                    dialogPurchase.transform.Find("price").GetComponent<UILabel>().text = "Fire Island = 0,99$";
                    break;
            }
        }

        public void closeDialogPurchase()
        {
            dialogPurchase.GetComponent<UIScaleAnimation>().close();
        }

        /// <summary>
        /// Only sections 3 and 4 start a purchase. Any other clickedSection value does nothing.
        /// </summary>
        public void buySection()
        {
            switch (clickedSection)
            {
                case 3:
                    GetComponent<InAppPurchase>().buySection3();
                    break;
                case 4:
                    GetComponent<InAppPurchase>().buySection4();
                    break;
            }
        }

        void OnEnable()
        {
            InAppPurchase.onPurchasePack += purchaseSection;
            InAppPurchase.onPurchaseFail += purchaseFail;
        }

        void OnDisable()
        {
            InAppPurchase.onPurchasePack -= purchaseSection;
            InAppPurchase.onPurchaseFail -= purchaseFail;
        }


        public void purchaseFail()
        {
            toast.GetComponent<ToastMessage>().show("Restore purchased item at Menu");
        }

        /// <summary>
        /// Restores the white colour only for clickedSection 3 or 4. The toast and dialog close run
        /// for any value. Saving the bought flag is not done here.
        /// </summary>
        public void purchaseSection()
        {
            switch (clickedSection)
            {
                case 3:
                    sectionList[2].GetComponent<UIButton>().defaultColor = Color.white;
                    sectionList[2].GetComponent<UIButton>().pressed = Color.white;
                    break;
                case 4:
                    sectionList[3].GetComponent<UIButton>().defaultColor = Color.white;
                    sectionList[3].GetComponent<UIButton>().pressed = Color.white;
                    break;
            }
            toast.GetComponent<ToastMessage>().show("Purchase Succeeded!");
            dialogPurchase.GetComponent<UIScaleAnimation>().close();
        }

        /// <summary>
        /// Section 1 has no purchase check and always loads.
        /// </summary>
        public void openSection1()
        {
            clickedSection = 1;
            LevelScript.setSectionID(1);

            Application.LoadLevel("LevelScene");
        }

        public void openSection2()
        {
            clickedSection = 2;
            // For example, with BUY_SECTION_2 at 0, clickedSection becomes 2 and
            // openDialogPurchase shows the "Complete Level 1-…" toast, not the dialog.
            if (PlayerPrefs.GetInt(Constant.BUY_SECTION_2, 0) == 0)
            {
                openDialogPurchase();
            }
            else
            {
                LevelScript.setSectionID(2);
                Application.LoadLevel("LevelScene");
            }
        }

        public void openSection3()
        {
            clickedSection = 3;
            if (PlayerPrefs.GetInt(Constant.BUY_SECTION_3, 0) == 0)
            {
                openDialogPurchase();
            }
            else
            {
                LevelScript.setSectionID(3);
                Application.LoadLevel("LevelScene");
            }
        }

        public void openSection4()
        {
            clickedSection = 4;
            if (PlayerPrefs.GetInt(Constant.BUY_SECTION_4, 0) == 0)
            {
                openDialogPurchase();
            }
            else
            {
                LevelScript.setSectionID(4);
                Application.LoadLevel("LevelScene");
            }
        }

        public void playClickSound()
        {
            GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// Sets the sprite on both UISprite and UIButton.normalSprite, so the button's normal state
        /// matches the icon shown now.
        /// </summary>
        public void checkSoundState()
        {
            soundOn = PlayerPrefs.GetInt("soundOn", 1);
            if (soundOn == 0)
            {
                AudioListener.volume = 0;
                buttonSound.GetComponent<UISprite>().spriteName = "button-sound-2";
                buttonSound.GetComponent<UIButton>().normalSprite = "button-sound-2";
            }
            else
            {
                AudioListener.volume = 1;
                buttonSound.GetComponent<UISprite>().spriteName = "buuton-sound-1";
                buttonSound.GetComponent<UIButton>().normalSprite = "buuton-sound-1";
            }
        }

        /// <summary>
        /// Reads the stored value rather than the soundOn field. Stored 1 becomes 0 and mutes. Any
        /// other value becomes 1 with volume 1. Unlike MenuScript.onRestorePurchase, it does not
        /// call PlayerPrefs.Save.
        /// </summary>
        public void changeSoundState()
        {
            soundOn = PlayerPrefs.GetInt("soundOn", 1);
            if (soundOn == 1)
            {
                AudioListener.volume = 0;
                PlayerPrefs.SetInt("soundOn", 0);
                buttonSound.GetComponent<UISprite>().spriteName = "button-sound-2";
                buttonSound.GetComponent<UIButton>().normalSprite = "button-sound-2";
            }
            else
            {
                AudioListener.volume = 1;
                PlayerPrefs.SetInt("soundOn", 1);
                buttonSound.GetComponent<UISprite>().spriteName = "buuton-sound-1";
                buttonSound.GetComponent<UIButton>().normalSprite = "buuton-sound-1";
            }
        }
    }
}
