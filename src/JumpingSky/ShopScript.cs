/*
 * Runs a character shop as a carousel of six entries in charObject, where index 0 is always free
 * and indices 1 to 5 are unlocked by flags kept in PlayerPrefs. When the carousel settles on an
 * entry, checkCenterOnChild either selects and saves it or shows the board with its name and
 * price. checkBuyCharacter then spends diamonds to unlock the centred entry. The diamond balance
 * lives in PlayerPrefs, and the diamonds field is a cached copy that is re-read before each
 * change. An in-app purchase event adds 1000 diamonds through addDiamond.
 */
using UnityEngine;

namespace JumpingSky
{
	public class ShopScript : MonoBehaviour
	{
	
	
		/// <summary>
		/// Carousel whose child at index i is expected to be the object stored in charObject[i].
		/// Centring uses grid children, while selection compares against charObject.
		/// </summary>
		public UIGrid grid;
	
		private UIScrollView scrollView;
	
		/// <summary>
		/// Index of the saved character. It is read once in Start and used only to choose which
		/// grid child to centre on first.
		/// </summary>
		private int charID;
	
		public GameObject dialogPurchase;
	
		/// <summary>
		/// Cached diamond balance. PlayerPrefs holds the stored value, so addDiamond and
		/// checkBuyCharacter re-read it before changing it.
		/// </summary>
		private int diamonds;
	
		public UILabel diamondCount;
	
		public GameObject toastMessage;
	
		/// <summary>
		/// Unlock flags cached from PlayerPrefs. Only the value 1 counts as unlocked, and any other
		/// value counts as locked. They are refreshed only by updateUnlockInfomation.
		/// </summary>
		private int isUnlockFox;
		private int isUnlockDeer;
		private int isUnlockRabit;
		private int isUnlockBoy;
		private int isUnlockAlien;
	
		/// <summary>
		/// Six shop entries. Index 0 is free, and 1 to 5 are Fox, Rabbit, Deer, Boy and Alien in
		/// that order in every method here.
		/// </summary>
		public GameObject[] charObject;
	
		/// <summary>
		/// Panel showing the name and price of a centred locked character. It must have children
		/// named name and price, which checkCenterOnChild looks up.
		/// </summary>
		public GameObject board;
		// Use this for initialization
	
		void Start ()
		{
			charID = PlayerPrefs.GetInt (Contant.PrefsCharacterID, 0);
		
			Invoke ("moveToFirst", 0.1f);
		
			diamonds = PlayerPrefs.GetInt (Contant.PrefsDiamond, 0);
		
			// The flags must be loaded before the unlock checks below, which read them.
			updateUnlockInfomation ();
		
			// The first character is unlocked without any flag check.
			charObject [0].GetComponent<CharUnlock> ().unlock ();
		
			board.SetActive (false);
		
			if (isUnlockFox == 1) {
				charObject [1].GetComponent<CharUnlock> ().unlock ();
			}
		
			if (isUnlockRabit == 1) {
				charObject [2].GetComponent<CharUnlock> ().unlock ();
			}
		
			if (isUnlockDeer == 1) {
				charObject [3].GetComponent<CharUnlock> ().unlock ();
			}
		
			if (isUnlockBoy == 1) {
				charObject [4].GetComponent<CharUnlock> ().unlock ();
			}
		
			if (isUnlockAlien == 1) {
				charObject [5].GetComponent<CharUnlock> ().unlock ();
			}
		
			diamondCount.text = string.Empty + diamonds;
		}
	
		private void updateUnlockInfomation ()
		{
			isUnlockFox = PlayerPrefs.GetInt (Contant.IS_UNLOCK_FOX, 0);
			isUnlockRabit = PlayerPrefs.GetInt (Contant.IS_UNLOCK_RABBIT, 0);
			isUnlockDeer = PlayerPrefs.GetInt (Contant.IS_UNLOCK_DEER, 0);
			isUnlockBoy = PlayerPrefs.GetInt (Contant.IS_UNLOCK_BOY, 0);
			isUnlockAlien = PlayerPrefs.GetInt (Contant.IS_UNLOCK_ALIEN, 0);
		}
	
		/// <summary>
		/// Marks the entry as selected and persists its index with an immediate Save, so the choice
		/// is stored even if the shop is left without a later save.
		/// </summary>
		private void setCurrentChar (int charID)
		{
			charObject [charID].GetComponent<CharUnlock> ().selected ();
		
			PlayerPrefs.SetInt (Contant.PrefsCharacterID, charID);
		
			PlayerPrefs.Save ();
		}
	
		public void openDialogPurchase ()
		{
			dialogPurchase.SetActive (true);
		}
	
		public void closeDialogPurchasse ()
		{
			dialogPurchase.SetActive (false);
		}

		/// <summary>
		/// These subscriptions are undone in OnDisable, so the handlers run only while the shop is
		/// enabled.
		/// </summary>
		void OnEnable ()
		{
		
			grid.GetComponent<UICenterOnChild> ().onFinished += checkCenterOnChild;
			grid.GetComponent<UICenterOnChild> ().onCenter += startMoveCenter;
		
			InAppPurchase.onPurchasePack+=purchasePack;
		}
	
		void OnDisable ()
		{
			// Any exception while unsubscribing is swallowed, so disabling always completes.
			try {
				grid.GetComponent<UICenterOnChild> ().onFinished -= checkCenterOnChild;
				grid.GetComponent<UICenterOnChild> ().onCenter -= startMoveCenter;
			
				InAppPurchase.onPurchasePack-=purchasePack;
			} catch {
			}
		}
	
		/// <summary>
		/// Handler for InAppPurchase.onPurchasePack. It adds 1000 to the stored balance (for
		/// example, 250 becomes 1250), then refreshes the label and closes the dialog.
		/// </summary>
		public void purchasePack ()
		{
			toastMessage.GetComponent<ToastMessage> ().show ("Purchase Sucess!");
			addDiamond (1000);
			diamondCount.text = string.Empty + diamonds;
		
			closeDialogPurchasse ();
		}
	
		/// <summary>
		/// Runs when the carousel starts centring on an entry. It hides the price board and clears
		/// the selected look on all six entries, so checkCenterOnChild can then set the new state.
		/// </summary>
		private void startMoveCenter (GameObject obj)
		{
			board.SetActive (false);
		
		
			// The count is fixed at six, so charObject needs at least six entries.
			for (int i=0; i<6; i++) {
				charObject [i].GetComponent<CharUnlock> ().notSelect ();
			}
		
		}
	
	
		private void moveToFirst ()
		{
			// charID is used as a grid child index, which relies on the grid order matching the
			// charObject order.
			grid.GetComponent<UICenterOnChild> ().CenterOn (grid.GetChild (charID).transform);
		}
		// Update is called once per frame
		void Update ()
		{
		
		}
	
		/// <summary>
		/// Runs when centring finishes and tests the centred object against each entry in turn. An
		/// unlocked entry is selected and saved through setCurrentChar. A locked one shows the
		/// board with its name and price instead, leaving the saved selection unchanged.
		/// </summary>
		private void checkCenterOnChild ()
		{
			// Entry 0 needs no flag check because it is always unlocked.
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [0])) {
				board.SetActive (false);
				setCurrentChar (0);
			}
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [1])) {
			
				if (isUnlockFox == 1) {
					board.SetActive (false);
					setCurrentChar (1);
				} else {
					board.SetActive (true);
					board.transform.Find ("name").GetComponent<UILabel> ().text = "Fox";
					board.transform.Find ("price").GetComponent<UILabel> ().text = string.Empty + Contant.FOX_PRICE;
				}
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [2])) {
			
				if (isUnlockRabit == 1) {
					board.SetActive (false);
					setCurrentChar (2);
				} else {
					board.SetActive (true);
					board.transform.Find ("name").GetComponent<UILabel> ().text = "Rabbit";
					board.transform.Find ("price").GetComponent<UILabel> ().text = string.Empty + Contant.RABBIT_PRICE;
				}
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [3])) {
			
				if (isUnlockDeer == 1) {
					board.SetActive (false);
					setCurrentChar (3);
				} else {
					board.SetActive (true);
					board.transform.Find ("name").GetComponent<UILabel> ().text = "Deer";
					board.transform.Find ("price").GetComponent<UILabel> ().text = string.Empty + Contant.DEER_PRICE;
				}
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [4])) {

				if (isUnlockBoy == 1) {
					board.SetActive (false);
					setCurrentChar (4);
				} else {
					board.SetActive (true);
					board.transform.Find ("name").GetComponent<UILabel> ().text = "Boy";
					board.transform.Find ("price").GetComponent<UILabel> ().text = string.Empty + Contant.BOY_PRICE;
				}
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [5])) {
			
				if (isUnlockAlien == 1) {
					board.SetActive (false);
					setCurrentChar (5);
				} else {
					board.SetActive (true);
					board.transform.Find ("name").GetComponent<UILabel> ().text = "Alien";
					board.transform.Find ("price").GetComponent<UILabel> ().text = string.Empty + Contant.ALIEN_PRICE;
				}
			}
		}
	//count diamonds-------------------------------------
		public void addDiamond (int amount)
		{
			diamonds = PlayerPrefs.GetInt (Contant.PrefsDiamond, 0);
			diamonds += amount;
		
			PlayerPrefs.SetInt (Contant.PrefsDiamond, diamonds);
			PlayerPrefs.Save ();
		}
	//end count diamonds-------------------------------------------
	
	//buy character
		public void checkBuyCharacter ()
		{
		
			// Re-read so the price check uses the stored balance rather than the cached one.
			diamonds = PlayerPrefs.GetInt (Contant.PrefsDiamond, 0);

			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [1])) {
			
				if (diamonds >= Contant.FOX_PRICE) {
				
					toastMessage.GetComponent<ToastMessage> ().show ("Purchase Success");
				
					PlayerPrefs.SetInt (Contant.IS_UNLOCK_FOX, 1);
			
					diamonds -= Contant.FOX_PRICE;
				
					PlayerPrefs.SetInt (Contant.PrefsDiamond, diamonds);
					charObject [1].GetComponent<CharUnlock> ().unlock ();
					board.SetActive (false);
					setCurrentChar (1);
				
				} else {
					toastMessage.GetComponent<ToastMessage> ().show ("Not Enough Diamonds");
					openDialogPurchase ();
				}
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [2])) {
			
			
			
				if (diamonds >= Contant.RABBIT_PRICE) {
				
					toastMessage.GetComponent<ToastMessage> ().show ("Purchase Success");
				
					PlayerPrefs.SetInt (Contant.IS_UNLOCK_RABBIT, 1);
			
					diamonds -= Contant.RABBIT_PRICE;
				
					PlayerPrefs.SetInt (Contant.PrefsDiamond, diamonds);
					charObject [2].GetComponent<CharUnlock> ().unlock ();
					board.SetActive (false);
					setCurrentChar (2);
				
				} else {
					toastMessage.GetComponent<ToastMessage> ().show ("Not Enough Diamonds");
					openDialogPurchase ();
				}
			
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [3])) {
			
				if (diamonds >= Contant.DEER_PRICE) {
				
					toastMessage.GetComponent<ToastMessage> ().show ("Purchase Success");
				
					PlayerPrefs.SetInt (Contant.IS_UNLOCK_DEER, 1);
			
					diamonds -= Contant.DEER_PRICE;
				
					PlayerPrefs.SetInt (Contant.PrefsDiamond, diamonds);
					charObject [3].GetComponent<CharUnlock> ().unlock ();
					board.SetActive (false);
					setCurrentChar (3);
				
				} else {
					toastMessage.GetComponent<ToastMessage> ().show ("Not Enough Diamonds");
					openDialogPurchase ();
				}
			
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [4])) {
			
				if (diamonds >= Contant.BOY_PRICE) {
				
					toastMessage.GetComponent<ToastMessage> ().show ("Purchase Success");
				
					PlayerPrefs.SetInt (Contant.IS_UNLOCK_BOY, 1);
			
					diamonds -= Contant.BOY_PRICE;
				
					PlayerPrefs.SetInt (Contant.PrefsDiamond, diamonds);
					charObject [4].GetComponent<CharUnlock> ().unlock ();
					board.SetActive (false);
					setCurrentChar (4);
				
				} else {
					toastMessage.GetComponent<ToastMessage> ().show ("Not Enough Diamonds");
					openDialogPurchase ();
				}
			
			}
		
			if (grid.GetComponent<UICenterOnChild> ().centeredObject.Equals (charObject [5])) {
			
				if (diamonds >= Contant.ALIEN_PRICE) {
				
					toastMessage.GetComponent<ToastMessage> ().show ("Purchase Success");
				
					PlayerPrefs.SetInt (Contant.IS_UNLOCK_ALIEN, 1);
			
					diamonds -= Contant.ALIEN_PRICE;
				
					PlayerPrefs.SetInt (Contant.PrefsDiamond, diamonds);
					charObject [5].GetComponent<CharUnlock> ().unlock ();
				
				
					board.SetActive (false);
					setCurrentChar (5);
				
				} else {
					toastMessage.GetComponent<ToastMessage> ().show ("Not Enough Diamonds");
					openDialogPurchase ();
				}
			
			}
		
			// These steps run whichever branch was taken. The label shows the current balance,
			// Save flushes the flag and balance writes, and the cached flags are reloaded so later
			// checkCenterOnChild calls treat a bought character as unlocked.
			diamondCount.text = string.Empty + diamonds;
		
			PlayerPrefs.Save ();
		
			updateUnlockInfomation ();
		}

		public void toMainMenu ()
		{
			// Application.LoadLevel replaces the current scene with the one named MenuScreen.
			Application.LoadLevel ("MenuScreen");
		}
	}
}
