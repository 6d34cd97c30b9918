/*
 * Runs the main menu. On Start it restores sound and vibration from PlayerPrefs and may show an
 * ad, a rating request or a version check. Its public methods serve buttons that load scenes,
 * toggle settings and close dialogs. Ad and version results arrive later through
 * ServerComunication events, and purchases through InAppPurchase events; all of these are
 * subscribed in OnEnable and removed in OnDisable. The PlayerPrefs keys rategame, remove_ads,
 * soundOn and vibrateOn carry choices between runs.
 */
using System;
using UnityEngine;

namespace JumpingSky
{
	public class MenuScript : MonoBehaviour {

		public GameObject settingMenu;
		private bool isSettingOpen;

		private int soundOn;
		private int vibrateOn;
		public GameObject soundButton;
		public GameObject vibrateButton;

		public GameObject dialogRemoveAd;
		public GameObject loadingText;

		public GameObject toastMessage;

		public GameObject dialogAd;
		public GameObject dialogRate;
		public GameObject dialogVersion;

		public static bool firstGameStart = true;

		public GameObject buttonRemoveAd;

		// Use this for initialization
		void Start () {

			Time.timeScale = 1;
			Application.targetFrameRate = 60;

			isSettingOpen = false;

			checkSoundState ();
			checkVibrateState ();

			// On half of menu starts, b is rolled in 0 to 99. Its 60 values below 60 open an ad
			// (30% overall), 60 to 80 inclusive is 21 values for the rating branch (10.5%), and 81
			// to 99 is 19 values for the version check (9.5%).
			int a = UnityEngine.Random.Range (0, 100);
			if (a < 50) {
				int b = UnityEngine.Random.Range (0, 100);

				if (b < 60) {
					openAds ();
				} else if (b >= 60 && b <= 80) {
					// An unset rategame reads as 0, so the rating dialog is offered until the
					// player rates or declines. A player who has already answered gets an ad
					// instead.
					if (PlayerPrefs.GetInt ("rategame") == 0) { 
						
						if (!firstGameStart) {
							dialogRate.SetActive (true);
						}
					} else {
						openAds ();
					}
				} else if (b > 80) {
					StartCoroutine (ServerComunication.getGameVersion ());
				}
			}
		}

		public void goToStore(){
			
			// Setting rategame stops Start from offering the rating dialog; remindLater leaves it
			// unset, so the offer can return.
			PlayerPrefs.SetInt ("rategame", 1);
			dialogRate.GetComponent<UIScaleAnimation> ().close ();
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorvelin.jumpingsky");
		}

		public void closeDialogRate(){
			PlayerPrefs.SetInt ("rategame", 1);
			dialogRate.GetComponent<UIScaleAnimation> ().close ();
		}

		public void remindLater(){
			dialogRate.GetComponent<UIScaleAnimation> ().close ();
		}

		public void openStoreAd(){
			Application.OpenURL(ServerComunication.adStoreLink);
		}

		public void closeAd(){

			dialogAd.GetComponent<UIScaleAnimation> ().close ();
		}

		/// <summary>
		/// Because this flag is static, an ad is shown or requested at most once per run, across
		/// every menu load.
		/// </summary>
		static bool adOpened = false;
		void openAds(){
			if (PlayerPrefs.GetInt ("remove_ads") == 0 && !adOpened) {
				adOpened = true;
				// With no cached texture, the request is started here and the dialog is opened
				// later by adRecieved when onAdRecieved fires.
				if (ServerComunication.adTexture == null) {
					print ("get ad");
					StartCoroutine (ServerComunication.getAds ());
				} else {
					print ("show ad");
					dialogAd.transform.Find ("Texture").GetComponent<UITexture> ().mainTexture = ServerComunication.adTexture;

					dialogAd.GetComponent<UIScaleAnimation> ().open ();
				}
			}
		}

		// Update is called once per frame
		void Update () {

		}

		public void toRankingScreen()
		{
			Application.LoadLevel ("RankingScreen");
		}

		public void PlayGame()
		{
			Application.LoadLevel ("PlayScreen");
			loadingText.SetActive (true);
		}

		public void openShop()
		{
			Application.LoadLevel ("ShopScreen");
		}


		public void checkSoundState()
		{
			// A missing key defaults to 1, so sound is on for a new player; the sprite sound 2
			// marks the muted state.
			soundOn = PlayerPrefs.GetInt ("soundOn", 1);
			if (soundOn == 0) {
				AudioListener.volume = 0;
				this.soundButton.GetComponent<UISprite> ().spriteName = "sound 2";
				this.soundButton.GetComponent<UIButton> ().normalSprite = "sound 2";
			} else {
				AudioListener.volume = 1.0f;
				this.soundButton.GetComponent<UISprite> ().spriteName = "sound 1";
				this.soundButton.GetComponent<UIButton> ().normalSprite = "sound 1";
			}
		}

		void OnEnable(){
			print ("enable");
			// Each subscription here is matched by an equal delegate removed in OnDisable.
			// Delegates for the same method on this instance compare equal, so the removal takes
			// effect.
			InAppPurchase.onRemoveAd += (new InAppPurchase.OnRemoveAd (removeAd));
			InAppPurchase.onRestore += (new InAppPurchase.OnRestore (restorePurchase));
			ServerComunication.onNewVersion += newVersion;
			ServerComunication.onAdRecieved += adRecieved;
		}

		void newVersion(){
			print ("newVersion");
			dialogVersion.GetComponent<UIScaleAnimation> ().open ();
		}

		public void closeNewversion(){
			dialogVersion.GetComponent<UIScaleAnimation> ().close ();
		}

		void adRecieved(Texture2D texture){
			print ("adRecieved");
			// Only the first received texture is cached and shown; later arrivals are ignored.
			if (ServerComunication.adTexture == null) {
				ServerComunication.adTexture = texture;
				dialogAd.transform.Find ("Texture").GetComponent<UITexture> ().mainTexture = ServerComunication.adTexture;

				dialogAd.GetComponent<UIScaleAnimation> ().open ();
			}
		}

		void OnDisable(){
			InAppPurchase.onRemoveAd -= (new InAppPurchase.OnRemoveAd (removeAd));
			InAppPurchase.onRestore -= (new InAppPurchase.OnRestore (restorePurchase));
			ServerComunication.onNewVersion -= newVersion;
			ServerComunication.onAdRecieved -= adRecieved;
		}

		/// <summary>
		/// The remove_ads flag set here makes openAds skip every later ad.
		/// </summary>
		public void removeAd(){
			toastMessage.GetComponent<ToastMessage> ().show ("Remove Ad Success!");
			PlayerPrefs.SetInt ("remove_ads", 1);
			PlayerPrefs.Save ();
		}

		void restorePurchase(){
			toastMessage.GetComponent<ToastMessage> ().show ("Restore successed.");
			buttonRemoveAd.SetActive (false);
			PlayerPrefs.SetInt ("remove_ads", 1);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// This reads the stored state rather than the soundOn field, flips it, and applies the
		/// volume and sprites to match.
		/// </summary>
		public void changeSoundState()
		{
			soundOn = PlayerPrefs.GetInt ("soundOn", 1);
			if (soundOn == 1) {
				AudioListener.volume = 0;
				PlayerPrefs.SetInt ("soundOn", 0);
				this.soundButton.GetComponent<UISprite> ().spriteName = "sound 2";
				this.soundButton.GetComponent<UIButton> ().normalSprite = "sound 2";

			} else {
				AudioListener.volume = 1.0f;
				PlayerPrefs.SetInt ("soundOn", 1);
				this.soundButton.GetComponent<UISprite> ().spriteName = "sound 1";
				this.soundButton.GetComponent<UIButton> ().normalSprite = "sound 1";
			}
		}

		public void checkVibrateState()
		{
			vibrateOn = PlayerPrefs.GetInt ("vibrateOn", 1);
			if (vibrateOn == 0) {
				this.vibrateButton.GetComponent<UISprite> ().spriteName = "vibrate 2";
				this.vibrateButton.GetComponent<UIButton> ().normalSprite = "vibrate 2";
			} else {
				this.vibrateButton.GetComponent<UISprite> ().spriteName = "vibrate 1";
				this.vibrateButton.GetComponent<UIButton> ().normalSprite = "vibrate 1";
			}
		}

		/// <summary>
		/// This only stores and displays the setting; nothing in this class vibrates.
		/// </summary>
		public void changeVibrateState()
		{
			vibrateOn = PlayerPrefs.GetInt ("vibrateOn", 1);
			if (vibrateOn == 1) {
				PlayerPrefs.SetInt ("vibrateOn", 0);
				this.vibrateButton.GetComponent<UISprite> ().spriteName = "vibrate 2";
				this.vibrateButton.GetComponent<UIButton> ().normalSprite = "vibrate 2";
			} else {
				PlayerPrefs.SetInt ("vibrateOn", 1);
				this.vibrateButton.GetComponent<UISprite> ().spriteName = "vibrate 1";
				this.vibrateButton.GetComponent<UIButton> ().normalSprite = "vibrate 1";
			}
		}

		public void clickRemoveAd()
		{
			this.dialogRemoveAd.SetActive (true);
		}


		public void closeRemoveAd()
		{
			this.dialogRemoveAd.SetActive (false);
		}

		/// <summary>
		/// Toggles the panel by the isSettingOpen flag, which Start sets to false.
		/// </summary>
		public void clickSetting(){

			if (isSettingOpen) {
				closeSettingMenu ();
				isSettingOpen = false;
			} else {
				openSettingMenu ();
				isSettingOpen = true;
			}
		}

		public void openSettingMenu()
		{
			settingMenu.SetActive (true);
		}

		public void closeSettingMenu()
		{
			settingMenu.SetActive (false);
		}
	}
}
