/*
 * Drives the main menu. Start applies the saved sound setting to the global audio listener and
 * hides the remove-ads and restore buttons when PlayerPrefs flags show those were already done.
 * Button handlers load scenes, open or close scale-animated dialogs, and forward purchase and
 * restore requests to the InAppPurchase component on the same GameObject. Results come back
 * through static events of InAppPurchase and ServerComunication. OnEnable subscribes to them and
 * OnDisable unsubscribes, so a disabled or destroyed menu is no longer called. A toast reports
 * each purchase outcome.
 */
using System;
using UnityEngine;
using System.IO;
using ToastMessage = JumpingSky.ToastMessage;
using System.Security.Cryptography;
using DG.Tweening;
using Facebook.Unity;

namespace Hexapipe
{
    public class MenuScript : MonoBehaviour
    {

        public static int gamePlayedCount = 0;

        /// <summary>
        /// Scene objects assigned in the inspector. The handlers call GetComponent on them, so each
        /// must carry the component used below, or the call fails with a null reference.
        /// </summary>
        public GameObject dialogRemoveAds, btRemoveAd, toast, btRestore, dialogAd;

        private bool adOpened = false;

        private int soundOn = 1;

        void Start()
        {
            checkSoundState();

            string filePath = Application.persistentDataPath + "/lv1_1.txt";
            if (System.IO.File.Exists(filePath))
            {
            }
            else
            {
            }

            if (PlayerPrefs.GetInt("remove_ads", 0) == 0)
            {
            }

            // A remove_ads value of 1 marks ad removal as owned, so its button stays hidden in
            // this scene.
            if (PlayerPrefs.GetInt("remove_ads", 0) == 1)
            {
                btRemoveAd.SetActive(false);
            }

            if (PlayerPrefs.GetInt("restore", 0) == 1)
            {
                btRestore.SetActive(false);
            }

            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                openAds();
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
            }
        }

        void Awake()
        {
        }

        void Update()
        {

        }

        public void restorePurchase()
        {
            // The return value here is not used. Restore results reach the menu through
            // onRestorePurchase, which OnEnable subscribes to InAppPurchase.onRestore.
            gameObject.GetComponent<InAppPurchase>().querryItem();
        }

        void openAds()
        {
            if (PlayerPrefs.GetInt("remove_ads", 0) == 0)
            {
                if (!adOpened)
                    adOpened = true;
            }
        }

        /// <summary>
        /// Writes restore = 1 and saves it before the checks, so the restore button is always
        /// hidden here. The remove-ads button is hidden only if remove_ads already holds 1.
        /// </summary>
        void onRestorePurchase()
        {
            toast.GetComponent<ToastMessage>().show("Restore Successful!");
            PlayerPrefs.SetInt("restore", 1);
            PlayerPrefs.Save();
            if (PlayerPrefs.GetInt("remove_ads", 0) == 1)
            {
                btRemoveAd.SetActive(false);
            }
            if (PlayerPrefs.GetInt("restore", 0) == 1)
            {
                btRestore.SetActive(false);
            }
        }

        /// <summary>
        /// The handlers are static events, so each += must be matched by the -= in OnDisable.
        /// </summary>
        void OnEnable()
        {
            InAppPurchase.onRemoveAd += removeAd;
            InAppPurchase.onRestore += onRestorePurchase;
            InAppPurchase.onPurchaseFail += purchaseFail;
            ServerComunication.onAdRecieved += adRecieved;
            ServerComunication.onNewVersion += newversion;
        }

        void OnDisable()
        {
            InAppPurchase.onRemoveAd -= removeAd;
            InAppPurchase.onRestore -= onRestorePurchase;
            InAppPurchase.onPurchaseFail -= purchaseFail;
            ServerComunication.onAdRecieved -= adRecieved;
            ServerComunication.onNewVersion -= newversion;
        }

        void newversion()
        {
        }

        /// <summary>
        /// Shows the received texture on the child named "Texture" and opens the ad dialog.
        /// Transform.Find returns null if that child is missing.
        /// </summary>
        void adRecieved(Texture2D text)
        {
            print("adRecieved");
            dialogAd.transform.Find("Texture").GetComponent<UITexture>().mainTexture = text;
            dialogAd.GetComponent<UIScaleAnimation>().open();
        }

        public void openStoreAd()
        {
            Application.OpenURL(ServerComunication.adStoreLink);
        }

        public void closeAd()
        {
            dialogAd.GetComponent<UIScaleAnimation>().close();
        }

        public void purchaseFail()
        {
            toast.GetComponent<ToastMessage>().show("Click to Restore Purchases");
        }

        /// <summary>
        /// Hides the dialog at once with SetActive instead of its close animation. It does not
        /// write the remove_ads preference itself.
        /// </summary>
        public void removeAd()
        {
            toast.GetComponent<ToastMessage>().show("Purchase Successful!");
            dialogRemoveAds.SetActive(false);
            btRemoveAd.SetActive(false);
        }

        /// <summary>
        /// Stores the saved section id in a static field, defaulting to 1, before loading, so
        /// PlayScene can read it.
        /// </summary>
        public void playDemo()
        {
            LevelScript.sectionID = PlayerPrefs.GetInt(Constant.SECTION_ID, 1);
            Application.LoadLevel("PlayScene");
        }

        public void playLastLevel()
        {
            int introPlayed = PlayerPrefs.GetInt(Constant.INTRO_SCENE_PLAYED, 0);
            // The intro flag defaults to 0, so a first launch goes to IntroScene.
            if (introPlayed == 0)
            {
                Application.LoadLevel("IntroScene");
            }
            else
            {
                Application.LoadLevel("LevelScene");
            }
        }

        public void playClickSound()
        {
            gameObject.GetComponent<AudioSource>().Play();
        }

        public void openSectionScene()
        {
            Application.LoadLevel("SectionScene");
        }

        public void openDialogRemoveAds()
        {
            dialogRemoveAds.GetComponent<UIScaleAnimation>().open();
        }

        public void closeDialogRemoveAds()
        {
            dialogRemoveAds.GetComponent<UIScaleAnimation>().close();
        }

        public void purchaseAds()
        {
            gameObject.GetComponent<InAppPurchase>().removeAds();
        }

        /// <summary>
        /// Any stored value other than 0 counts as on. For example, 2 gives volume 1.
        /// </summary>
        public void checkSoundState()
        {
            soundOn = PlayerPrefs.GetInt("soundOn", 1);
            if (soundOn == 0)
            {
                AudioListener.volume = 0;
            }
            else
            {
                AudioListener.volume = 1;
            }
        }
    }
}
