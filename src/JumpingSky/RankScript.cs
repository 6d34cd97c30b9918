/*
 * Runs the ranking screen: it keeps a local player name, asks ServerComunication for the top-10
 * list and fills the UI when that class's static events fire. Start makes sure a generated
 * temporary name exists, shows a saved chosen name over it, then calls openRanking, which starts
 * the top-10 request and shows the loading dialog. The handlers subscribed in OnEnable carry the
 * flow on: loadRankingSuccess rebuilds the list and requests a rank, setCurrentRank posts the high
 * score, and setHighscoreSuccess requests the top-10 again. The static playerName and tempName
 * carry the names between these calls.
 */
using UnityEngine;
using System;

namespace JumpingSky
{
	public class RankScript : MonoBehaviour {
		/// <summary>
		/// Chosen name; an empty string means none is set, and the rank handlers then fall back to
		/// tempName.
		/// </summary>
		public static string playerName;
		public GameObject dialogLoading;
		public GameObject itemPrefab;
		public GameObject playerNameObject;
		public GameObject playerScoreObject;
		public GameObject tick;
		public GameObject inputName;
		public GameObject inputNameLabel;
		public GameObject mGrid;
		public GameObject toast;
		public UIScrollView scrollView;
		public static string tempName;

		void Start () {

			tempName = PlayerPrefs.GetString("tmpplayername" , string.Empty);
			if(tempName.Equals(string.Empty))
			{
				// Built from the day of month and the milliseconds since midnight, e.g. day 7 at
				// 00:00:01.500 gives "User71500". It is saved before being sent, so later runs
				// reuse it.
				tempName = "User" + DateTime.Now.Day + string.Empty + (int)DateTime.Now.TimeOfDay.TotalMilliseconds;
				inputNameLabel.GetComponent<UILabel>().text = string.Empty + tempName;
				PlayerPrefs.SetString("tmpplayername" , string.Empty +tempName);
				setTempUserName();
			}
			else
			{
				inputNameLabel.GetComponent<UILabel>().text = string.Empty + tempName;
			}

			// A saved chosen name replaces the temporary one in the input label.
			playerName = PlayerPrefs.GetString("playername" , string.Empty);
			if(playerName.Equals(string.Empty))
			{
			}
			else
			{
				//set user name
				inputNameLabel.GetComponent<UILabel>().text = string.Empty + playerName;
			}


			openRanking();
			
		}

		void openLoadingDialog()
		{
			dialogLoading.SetActive(true);
			// The loading dialog closes itself after 15 s even when no reply comes back; an
			// earlier dialog's close is replaced.
			CancelInvoke("closeLoadingDialog");
			Invoke("closeLoadingDialog" , 15);
		}

		void closeLoadingDialog()
		{
			dialogLoading.SetActive(false);
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void openRanking()
		{
			StartCoroutine(ServerComunication.getTop10());
			openLoadingDialog();
		}

		/// <summary>
		/// Takes the name from the label, not from PlayerPrefs; the result arrives through
		/// onSetUserName or onSetUsernameFailed.
		/// </summary>
		public void setUserName()
		{
			playerName = inputNameLabel.GetComponent<UILabel>().text;
			StartCoroutine(ServerComunication.setUserName(playerName));
			openLoadingDialog();
		}

		public void setTempUserName()
		{
			StartCoroutine(ServerComunication.setTempUserName(tempName));
		}
		
		public  void onSetUserName()
		{
			closeLoadingDialog();
			toast.GetComponent<ToastMessage>().show("Set user name success");
			PlayerPrefs.SetString("playername" , inputNameLabel.GetComponent<UILabel>().text);
			// Once a name is stored, the input is locked (tick hidden, collider off) and the local
			// high score is posted under that name.
			if(!PlayerPrefs.GetString("playername" , string.Empty).Equals(string.Empty))
			{
				tick.gameObject.SetActive(false);
				inputName.GetComponent<BoxCollider>().enabled = false;
				StartCoroutine(ServerComunication.setHighScore(PlayerPrefs.GetString("playername" , string.Empty) , string.Empty + getHighScore()));
			}
		}

		private int getHighScore ()
		{
			return PlayerPrefs.GetInt (Contant.PrefsHighScore, 0);
		}

		public void onSetUsernameFailed()
		{
			closeLoadingDialog();
			toast.GetComponent<ToastMessage>().show("Set user name fail");
		}

		public  void loadRankingSuccess()
		{
			// Reads the stored name again, so the branch follows PlayerPrefs rather than the
			// static field. With a name, the input stays locked and the named rank is requested;
			// otherwise the temporary rank is requested and the input stays clickable.
			playerName = PlayerPrefs.GetString("playername" , string.Empty);
			if(!playerName.Equals(string.Empty))
			{
			inputNameLabel.GetComponent<UILabel>().text = playerName;
			//tick invisible
			playerNameObject.GetComponent<UILabel>().text = playerName;
			playerScoreObject.GetComponent<UILabel>().text = string.Empty + getHighScore();

			StartCoroutine(ServerComunication.getCurrentRank());
			tick.gameObject.SetActive(false);
			inputName.gameObject.GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				StartCoroutine(ServerComunication.getTempCurrentRank());
				tick.gameObject.SetActive(true);
				inputName.gameObject.GetComponent<BoxCollider>().enabled = true;
				//input name is clickable
			}
		
			UIGrid itemTop10 = mGrid.GetComponent<UIGrid>();
			// Each pass destroys the first child. The loop ends only because NGUITools.Destroy
			// takes the child out of the transform at once, so childCount drops.
			while (itemTop10.gameObject.transform.childCount > 0)
			{
				NGUITools.Destroy(itemTop10.GetChild(0).gameObject);
			}
			int count = 1;
			if(ServerComunication.userList!=null)
			{
			foreach(UserScore temp in ServerComunication.userList)
			{
				GameObject item = NGUITools.AddChild(scrollView.gameObject , itemPrefab);
				item.transform.Find("rankText").GetComponent<UILabel>().text = string.Empty + count;
				item.transform.Find("playerText").GetComponent<UILabel>().text = string.Empty + temp.username;
				item.transform.Find("scoreText").GetComponent<UILabel>().text = string.Empty + temp.score;
				 
				// Created under the scroll view, then moved into the grid; the scale is reset to 1
				// after the move, and numbering follows userList order from 1.
				itemTop10.AddChild(item.transform);
				item.transform.localScale = new Vector3(1, 1, 1);
				itemTop10.Reposition();
				count = count + 1;
				
			}
			}
			//hide loading dialog
			closeLoadingDialog();
		}

		//set highscore
		public void setCurrentRank()
		{

			// The label shows the rank, then the name, e.g. userRanking 12 with tempName
			// "User71500" gives "12. User71500".
			if(playerName.Equals(string.Empty))
			{
				StartCoroutine(ServerComunication.setHighScore(tempName , string.Empty + getHighScore()));
				playerScoreObject.GetComponent<UILabel>().text = string.Empty + getHighScore();
				playerNameObject.GetComponent<UILabel>().text = ServerComunication.userRanking + ". " + tempName;
			}
			else
			{
			inputNameLabel.GetComponent<UILabel>().text = string.Empty + playerName;
			StartCoroutine(ServerComunication.setHighScore(PlayerPrefs.GetString("playername" , string.Empty) , string.Empty + getHighScore()));
			playerNameObject.GetComponent<UILabel>().text = ServerComunication.userRanking + ". " + playerName;
			playerScoreObject.GetComponent<UILabel>().text = string.Empty + getHighScore();
			}
		}

		public void setHighscoreSuccess()
		{
			StartCoroutine(ServerComunication.getTop10());
		}

		//click ad banner
		public void openStoreAd()
		{
			Application.OpenURL(ServerComunication.adStoreLink);
		}
		
		//back button on mobile devices
		public void toMainMenu()
		{
			Application.LoadLevel("MenuScreen");
		}

		/// <summary>
		/// Each subscription has a matching removal in OnDisable, so the static events stop calling
		/// this instance once it is disabled.
		/// </summary>
		void OnEnable()
		{
			print ("enable");
			ServerComunication.onSetUserName += onSetUserName;
			ServerComunication.onSetUserNameFailed += onSetUsernameFailed;
			ServerComunication.onGetTop10 += loadRankingSuccess;
			ServerComunication.onGetCurrentRank += setCurrentRank;
			ServerComunication.onSetHighscore += setHighscoreSuccess;
		}
		
		void OnDisable()
		{
			
			ServerComunication.onSetUserName -= onSetUserName;
			ServerComunication.onSetUserNameFailed -= onSetUsernameFailed;
			ServerComunication.onGetTop10 -= loadRankingSuccess;
			ServerComunication.onGetCurrentRank -= setCurrentRank;
			ServerComunication.onSetHighscore -= setHighscoreSuccess;
		}
		
		public void goToStore()
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorvelin.jumpingsky");
		}
	}
}
