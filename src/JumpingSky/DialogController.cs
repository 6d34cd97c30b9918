/*
 * Runs the pause and game-over panels, the sound toggle, home navigation and screenshot sharing.
 * Panels open and close by tweening between the origin and a far offscreen y, and their alpha or
 * position is read back to tell which panel is open. Pausing and resuming change the
 * WorldController state and Time.timeScale. The sound choice is kept in PlayerPrefs under
 * "soundOn", so Start can restore it.
 */
using UnityEngine;
using System;

namespace JumpingSky {
	public class DialogController : MonoBehaviour {

		public WorldController world;

		// Group
		public GameObject PauseGroup;		                  
		public GameObject SoundObject;
		public GameObject GameOverGroup;
		public GameObject ScoreObject;
		public GameObject FireColumnObject;

		//UiLbl
		public UILabel lblScore;
		public UILabel lblBestScore;

		/// <summary>
		/// Guards ButtonShare against re-entry; it stays true if shareScreenShot throws, which
		/// blocks later shares.
		/// </summary>
		private bool isProcessing = false;

		private int soundOn;

		void Start (){
			checkSoundState ();
		}

		public void PlayButton() {

			// The alpha is exactly 1 only once the pause fade-in has finished. The game-over panel
			// counts as open once it has reached y 0 or above.
			if (PauseGroup.transform.Find("BackGround").GetComponent<UISprite>().alpha==1f){
				HidePauseGroup();
			}
			if (GameOverGroup.transform.position.y >=0) {
				print("HIDEGAMEOVER"+ GameOverGroup.transform.position.y);
				HideGameOverGroup();
			}

			world.rePlay();

		}
		
		public void checkSoundState(){
			// A missing key defaults to 1, so sound starts on; a value of 0 mutes all audio
			// through the global listener volume.
			soundOn = PlayerPrefs.GetInt ("soundOn", 1);
			if (soundOn == 0) {
				AudioListener.volume = 0f;
				// Setting the button's normal sprite as well keeps the icon from reverting when
				// the button returns to its normal state.
				SoundObject.GetComponent<UISprite>().spriteName = "sound 1";
				SoundObject.GetComponent<UIButton> ().normalSprite = "sound 1";
			} else {
				AudioListener.volume = 1f;
				SoundObject.GetComponent<UISprite>().spriteName = "sound 2";
				SoundObject.GetComponent<UIButton> ().normalSprite = "sound 2";
			}
		}

		public void changeSoundState() {
			// Reads the stored value again rather than the soundOn field; any value other than 1
			// counts as off and is switched on.
			soundOn = PlayerPrefs.GetInt ("soundOn", 1);
			if (soundOn == 1) {
				AudioListener.volume = 0f;
				PlayerPrefs.SetInt ("soundOn", 0);
				
				SoundObject.GetComponent<UISprite>().spriteName = "sound 1";
				SoundObject.GetComponent<UIButton> ().normalSprite = "sound 1";
			} else {
				AudioListener.volume = 1f;
				PlayerPrefs.SetInt ("soundOn", 1);
				SoundObject.GetComponent<UISprite>().spriteName = "sound 2";
				SoundObject.GetComponent<UIButton> ().normalSprite = "sound 2";
			}
			
		}

		public void HomeButton(){
			Application.LoadLevel ("MenuScreen");
		}

		public void ButtonShare(){
			if (!isProcessing) {
				//Disable further clicks until screenshot complete
				ShareScreenshot ();
			}

		}


		public void ShareScreenshot()
		{
			isProcessing = true;
			
			shareScreenShot();
			
			isProcessing = false;
			
		}

		public void shareScreenShot(){

			// On mobile a bare file name is written under Application.persistentDataPath, which is
			// why imagePath joins the same name to that folder.
			ScreenCapture.CaptureScreenshot("share.png");
			string imagePath = Application.persistentDataPath+"/share.png";
			print ("image path "+imagePath);
			
			// Builds an Android send intent through JNI that carries the PNG as a file URI plus
			// subject and text extras, then starts it from Unity's current activity.
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://" + imagePath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			
			intentObject.Call<AndroidJavaObject>("setType", "image/png");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Jumping Sky");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Do you dare to get throught me? https://play.google.com/store/apps/details?id=com.dorvelin.jumpingsky  #jumpingsky");
			
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intentObject);
		}

		public void PauseButton() {

			// Pausing is ignored while the player is falling.
			if (world.Player.GetComponent<Player> ().getFall ()) {
				return;
			}
			// The background alpha doubles as the open flag: exactly 0 means hidden, and any other
			// value closes the panel.
			if (PauseGroup.transform.Find("BackGround").GetComponent<UISprite>().alpha==0.0f){
				ShowPauseGroup();

			}
			else {
				HidePauseGroup();
			}
		}

		/// <summary>
		///  PaseGround
		/// </summary>

		public void ShowPauseGroup(){

			// During play, pausing also calls world.HideTapPause. A REPLAY state moves to PAUSE,
			// and every other state keeps its value.
			if (world.State == WorldController.GameSate.INGAME) { 
				world.State=WorldController.GameSate.PAUSEINGAME;
				Time.timeScale=0;
				world.HideTapPause();

			} else if(world.State==WorldController.GameSate.REPLAY){
				world.State=WorldController.GameSate.PAUSE;
				Time.timeScale=0;
			}

			// Unless the game is over, the background fades from 0 to 1 and the panel slides from
			// y -2500 to the origin over half a second.
			if (world.State != WorldController.GameSate.GAMEOVER) {
				Keyframe[] allGraphKeyframes = new  Keyframe[] { 
					new Keyframe(0f, 0f), 
					new Keyframe(1f, 1f)
				};
				
				demo.ChangeAlpha (PauseGroup.transform.Find ("BackGround").gameObject , 0f , 1f , 0.5f, 0f, allGraphKeyframes, 1, null);
				demo.MoveTo (PauseGroup, new Vector3 (PauseGroup.transform.position.x, -2500, PauseGroup.transform.position.z), Vector3.zero, 0.5f, allGraphKeyframes, 1, null);
			}
		}

		public void HidePauseGroup(){
			world.ShowTapPause();
			// Resuming always sets REPLAY, whichever pause state was active before.
			world.State = WorldController.GameSate.REPLAY;
			Keyframe[] allGraphKeyframes = new  Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};

			demo.ChangeAlpha (PauseGroup.transform.Find ("BackGround").gameObject , 1f , 0f , 0.5f, 0f, allGraphKeyframes, 1, null);
			demo.MoveTo (PauseGroup, PauseGroup.transform.position,  new Vector3 (PauseGroup.transform.position.x, -2500, PauseGroup.transform.position.z), 0.5f, allGraphKeyframes, 1, null);
			Time.timeScale = 1;
		}

		public void ShowGameOverGroup() {

			Keyframe[] allGraphKeyframes = new  Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};


			lblScore.text = "Score : "+world.Score;
			// GetInt falls back to 0 when no high score has been saved.
			lblBestScore.text = "BestScore : "+PlayerPrefs.GetInt(Contant.PrefsHighScore).ToString();
	
			// Slides the panel from y -5500 to the origin over 0.75 seconds.
			demo.MoveTo (GameOverGroup, new Vector3 (GameOverGroup.transform.position.x, -5500, GameOverGroup.transform.position.z), Vector3.zero, 0.75f, allGraphKeyframes, 1, null);

		}

		public void HideGameOverGroup(){
			Keyframe[] allGraphKeyframes = new  Keyframe[] { 
				new Keyframe(0f, 0f), 
				new Keyframe(1f, 1f)
			};
			// The score and fire column fade back in over 0.1 seconds, while the panel moves back
			// to y -5500 with a zero duration.
			demo.ChangeAlpha (ScoreObject , 0f , 1f , 0.1f, 0f, allGraphKeyframes, 1, null);
			demo.ChangeAlpha (FireColumnObject , 0f , 1f , 0.1f, 0f, allGraphKeyframes, 1, null);
			demo.MoveTo (GameOverGroup, GameOverGroup.transform.position,  new Vector3 (GameOverGroup.transform.position.x, -5500, GameOverGroup.transform.position.z), 0f, allGraphKeyframes, 1, null);

		}
	}
}
