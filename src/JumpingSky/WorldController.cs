/*
 * Runs one play session. SetUp resets the lists, score and character, builds the first platform,
 * enters REPLAY, shows the tap hint and schedules five rain effects. Update acts on State: PLAYING
 * spawns platforms and refreshes the fire slider, REPLAY and PAUSEINGAME only spawn platforms, and
 * GAMEOVER does nothing. Platforms are spawned one at a time above the player as it climbs, with
 * CreatePos tracking the next spawn height and arrLeaf collecting the active leaves in order.
 * ShowGameOver switches to GAMEOVER, shows the die skin and animation, saves the high score, fades
 * the HUD, then opens the game-over dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PigeonCoopToolkit.AllTheTags;
using Spine.Unity;

namespace JumpingSky
{
	public class WorldController : MonoBehaviour {

		#region khai bao bien
		public GameObject Player;						//object player
		public GameObject Flatform;						//Cay
		public GameObject Fire;							//vat thu 
		public GameObject PlayScreen;					//background
		public GameObject Rain;							//mua
		public GameObject everyplayThumbnail;			//thumbnail
		public DialogController DialogController;		//Dialog
		public GameObject Tap1;							//hinh tap
		public GameObject Tap2;
		public GameObject Tap3;
		public GameObject Tap4;
		public SkeletonAnimation Animation;
		public SkeletonAnimation Shadow;

		public float TreeHeight;						// chieu cao manh cay
		public UILabel lblScore;						//diem hien tai
		public UILabel BestScore;						// diem best
		public UILabel diamondNumber;					// so diamond
		public GameSate State;							//state cua game
		public UISlider FireColumn;						//fire
		public MuicControll music;						//nhac


		public int stepforRocket;						//step du diem
		/// <summary>
		/// Vertical offset added to every spawn position; SetUp resets it to -2.5.
		/// </summary>
		float StartUpdateY = -2.5F;
		public float Score;								//diem 
		public static int playTime;						//playtime
		/// <summary>
		/// Height that the next platform is built from; it grows by TreeHeight - 0.5 per platform.
		/// </summary>
		float CreatePos;	
		int CharacterID = 3;
		
		/// <summary>
		/// Active leaves in creation order, left before right for each slot index; ShowTap and
		/// HideTap read index 0.
		/// </summary>
		public List<GameObject> arrFlatform;			//mang tree
		public List<GameObject> arrLeaf;				//mang laef
		public ArrayList gameRainArr;					//mang mua
		
		/// <summary>
		/// RUNNING and INGAME share PLAYING's value, so the PLAYING case in Update also covers
		/// them.
		/// </summary>
		public enum GameSate { PLAYING, REPLAY, GAMEOVER, PAUSEINGAME,PAUSE, RUNNING = PLAYING, INGAME = PLAYING };
		#endregion
		/// <summary>
		/// Only going into the background opens the pause dialog; resuming changes nothing here.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus) 
		{
			if (pauseStatus) 
			{
				DialogController.ShowPauseGroup();	
			}
		}
		#region Recording functions
		void OnEnable(){
			print("enable");
			ServerComunication.onAdRecieved+=adRecieved;
		}

		void OnDisable(){
			ServerComunication.onAdRecieved-=adRecieved;
		}

		void adRecieved(Texture2D texture){
		}
		public void playRecordedVideo(){
		}

		void takeThumbnail(){
		}

		bool canRecord(){
			return false;
		}
		#endregion
		#region state
		
		// Use this for initialization
		void Start () {
			SetUp ();
			print("info  "+SystemInfo.systemMemorySize+"||||"+SystemInfo.processorCount);
			// Static, so the count survives scene reloads through rePlay until showAd resets it.
			playTime ++;
			MenuScript.firstGameStart = false;
		}

		/// <summary>
		/// CharacterID picks a skin pair. In GAMEOVER, only the body gets the die skin and the
		/// shadow keeps its skin. Unlisted IDs leave both skins unchanged.
		/// </summary>
		public void ChangeCharacter()
		{
			switch (CharacterID) {
			case 0:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("lion die");
				}
				else
				{
					Animation.Skeleton.SetSkin("lion");
					Shadow.Skeleton.SetSkin("lion troke");
				}
				break;
			case 3:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("reindeer die");
				}
				else
				{
					Animation.Skeleton.SetSkin("reindeer");
					Shadow.Skeleton.SetSkin("reindeer stroke");
				}
				break;
			case 5:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("alien die");
				}
				else
				{
					Animation.Skeleton.SetSkin("alien");
					Shadow.Skeleton.SetSkin("alien stroke");
				}
				break;
			case 4:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("boy die");
				}
				else
				{
					Animation.Skeleton.SetSkin("boy");
					Shadow.Skeleton.SetSkin("boy stroke");
				}
				break;
			case 6:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("dog die");
				}
				else
				{
					Animation.Skeleton.SetSkin("dog");
					Shadow.Skeleton.SetSkin("dog stroke");
				}
				break;
			case 1:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("fox die");
				}
				else
				{
					Animation.Skeleton.SetSkin("fox");
					Shadow.Skeleton.SetSkin("fox stroke");
				}
				break;
			case 2:
				if(State == GameSate.GAMEOVER)
				{
					Animation.Skeleton.SetSkin("rabbit die");
				}
				else
				{
					Animation.Skeleton.SetSkin("rabbit");
					Shadow.Skeleton.SetSkin("rabbit stroke");
				}
				break;
			}
			// Resets slots so the newly set skin's attachments are shown.
			Animation.Skeleton.SetSlotsToSetupPose();
			Shadow.Skeleton.SetSlotsToSetupPose();
		}

		/// <summary>
		/// Body and shadow get the same clip and speed: 0 is looped breathe at 1x, 2 is fall at 2x,
		/// 3 is fly at 6x, 4 is jump at 5x. Case 1 (die) keeps the previous timeScale, and other
		/// IDs change nothing.
		/// </summary>
		public void ChangeAnimationById(int id)
		{
			switch (id) {
			case 0:
				Animation.loop = true;
				Animation.AnimationName = "breathe";
				Animation.timeScale = 1;

				Shadow.loop = true;
				Shadow.AnimationName = "breathe";	
				Shadow.timeScale = 1;
				break;
			case 1:
				Animation.loop = false;
				Animation.AnimationName = "die";
				Shadow.loop = false;
				Shadow.AnimationName = "die";
				break;
			case 2:
				Animation.loop = false;
				Animation.AnimationName = "fall";
				Animation.timeScale = 2;

				Shadow.loop = false;
				Shadow.AnimationName = "fall";
				Shadow.timeScale = 2;
				break;
			case 3:
				Animation.loop = false;
				Animation.AnimationName = "fly";
				Animation.timeScale = 6;

				Shadow.loop = false;
				Shadow.AnimationName = "fly";
				Shadow.timeScale = 6;
				break;
			case 4:
				Animation.loop = false;
				Animation.AnimationName = "jump";
				Animation.timeScale = 5f;

				Shadow.loop = false;
				Shadow.AnimationName = "jump";
				Shadow.timeScale = 5f;
				break;
			}
		}

		void AddRain()
		{
			Vector3 vec = new Vector3(Player.transform.position.x, this.Player.transform.position.y, 0f);
			GameObject rain = Instantiate(Rain, vec, Quaternion.identity) as GameObject;
			// Tweens from 5 left and 10 above the player to 2 right of it over 2 seconds,
			// restarted from its start.
			rain.GetComponent<TweenPosition>().from = this.Player.transform.localPosition + new Vector3(-5, 10, 0);
			rain.GetComponent<TweenPosition>().to = this.Player.transform.localPosition + new Vector3(2, 0, 0);
			rain.GetComponent<TweenPosition>().duration = 2;
			rain.GetComponent<TweenPosition>().PlayForward();
			rain.GetComponent<TweenPosition>().enabled = true;
			rain.GetComponent<TweenPosition>().ResetToBeginning();
			gameRainArr.Add(rain);
			// Every AddRain schedules one removeRain with the same 8 s delay, so removals happen
			// in creation order and removing index 0 takes the oldest rain.
			Invoke("removeRain", 8);
		}


		public void removeRain () {
			Destroy(gameRainArr[0] as UnityEngine.Object);
			gameRainArr.RemoveAt(0);
		}

		public void SetUp()
		{
			arrFlatform = new List<GameObject> ();
			gameRainArr = new ArrayList ();
			arrLeaf = new List<GameObject> ();
			CreatePos = 0;
			Score = 0;
			StartUpdateY = -2.5F;
			// Without a stored value, GetInt returns 0, which selects the lion skins.
			CharacterID = PlayerPrefs.GetInt(Contant.PrefsCharacterID);
			print("CharacterID "+CharacterID);
			
			ShowHighScore ();
			SetUpDiamond();
			lblScore.text = Score.ToString ();
			
			// Must come before ShowTap, which reads arrLeaf[0] filled here. State is set to REPLAY
			// before ChangeCharacter so the living skins are chosen.
			CreateFlatForm ();
			UpdateFireColumn ();
			State = GameSate.REPLAY;
			ChangeCharacter ();
			ShowTap ();
			//rain
			Invoke ("AddRain",5);
			Invoke ("AddRain",15);
			Invoke ("AddRain",20);
			Invoke ("AddRain",25);
			Invoke ("AddRain",30);
		}
		
		#endregion
		#region game logic
		// Update is called once per frame
		void Update() {
			switch (State) {
			case GameSate.PLAYING:				//chay game
				LogicGame ();
				break;
			case GameSate.REPLAY:					//choi lai
				UpdateFlatForm();
				break;
			case GameSate.PAUSEINGAME:
				UpdateFlatForm();
				break;
			case GameSate.GAMEOVER:				//khi thua
				break;
			}

		}
		
		public void LogicGame()
		{
			UpdateFlatForm ();
			UpdateFireColumn ();
		}
		
		public void UpdateFlatForm()
		{
			
			// A new platform is built once the player rises above one tree height below CreatePos.
			// With TreeHeight 5, after the first platform CreatePos is 4.5, so the next spawns
			// once y exceeds -0.5.
			if (this.Player.transform.position.y > CreatePos - TreeHeight) {
				CreateFlatForm ();
			}
		}
		
		//as you go up, add more flatform
		public void CreateFlatForm()
		{
			// With TreeHeight 5, the first platform sits at -2.5 and the second at 2.0. Each step
			// is TreeHeight - 0.5, so neighbours overlap by half a unit.
			GameObject createFlatform = Instantiate (Flatform, new Vector3 (0, CreatePos + StartUpdateY, 0), Quaternion.identity) as GameObject;
			CreatePos = CreatePos + TreeHeight - 0.5f;
			createFlatform.GetComponent<TreeManager>().RandomLeaf();
			arrFlatform.Add (createFlatform);
			GameObject trunk = createFlatform.transform.Find ("Trunk").gameObject;
			// Later, higher trunks get a larger sorting order and draw over earlier ones.
			trunk.GetComponent<SpriteRenderer>().sortingOrder = arrFlatform.Count;
			for (int i = 1; i<4; i++) {
				// A missing leaf makes Find return null, and the .gameObject access then throws;
				// the empty catch skips that slot.
				try {
					GameObject leafleft =  trunk.transform.Find("leafLeft"+i).gameObject;
					if(leafleft.activeSelf)
					{
					arrLeaf.Add(leafleft);
					print ("add left");
					}
				}
				catch
				{
				} 
				try {
					GameObject leafright =  trunk.transform.Find("leafRight"+i).gameObject;
					if(leafright.activeSelf)
					{
					arrLeaf.Add(leafright);
					print ("add right");
					}
				}
				catch
				{
				} 
			}

		}
		
		//delete all tree
		public void DeleteFlatform()
		{
			foreach(GameObject obj in arrFlatform)
			{
				Destroy(obj as UnityEngine.Object);
			}
		}
		
		//as you jump, update score
		public void UpdateScore()
		{
			Score++;
			lblScore.text = string.Empty + Score.ToString ();
			// Each point also makes the fire update its speed.
			Fire.GetComponent<FireController> ().updatespeed ();
		}
		
		//setup number diamond
		public void SetUpDiamond()
		{
			diamondNumber.text = string.Empty + PlayerPrefs.GetInt (Contant.PrefsDiamond).ToString ();
		}

		//when player get diamond
		public void UpdateDiamond()
		{
			// The stored count defaults to 0 and is written back at once, so pickups persist
			// across sessions.
			int diamondnumber = PlayerPrefs.GetInt (Contant.PrefsDiamond);
			diamondnumber++;
			PlayerPrefs.SetInt(Contant.PrefsDiamond,diamondnumber);
			diamondNumber.text = string.Empty + diamondnumber.ToString();
		}

		//update fire coulum slider
		public void UpdateFireColumn()
		{
			// Distance from the player's bottom to the fire point maps to 0.01–1. A gap of 30
			// gives 0.7, a gap of 150 gives -0.5 and is raised to 0.01, and a gap of -10 gives 1.1
			// and is lowered to 1.
			float temp = (100 - (Player.transform.Find("BottomPoint").transform.position.y - Fire.transform.Find("Point").transform.position.y))/100 ;

			if(temp <= 0.01)
			{
				temp = 0.01f;
			}
			else if(temp >= 1)
			{
				temp = 1;
			}
			
			FireColumn.value = temp;
		}

		//lu score
		public void SetHighScore()
		{
			// Only a higher score replaces the stored one; the float score is truncated to int.
			if(PlayerPrefs.GetInt(Contant.PrefsHighScore,0) < Score)
			{
				PlayerPrefs.SetInt(Contant.PrefsHighScore, (int)Score);
			}
			PlayerPrefs.Save();
		}
		#endregion
		#region ui
		public void OnReadyForRecording(bool enabled)
		{
			print ("ready for recording "+enabled);
		}
		//when player dead
		public IEnumerator ShowGameOver()
		{
			HideTapPause ();
			// State is set before ChangeCharacter so the die skin is chosen.
			State = GameSate.GAMEOVER;
			music.playSound(4);
			music.playSound(2);
			
			//set player animation die
			Player.GetComponent<Player> ().Dead ();
			ChangeCharacter ();
			ChangeAnimationById (1);
			
			//save score
			SetHighScore ();
			//fade out
			yield return new WaitForSeconds(1.0f);
			Keyframe[] anim = new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) };
			demo.ChangeAlpha(Tags.FindGameObjectsWithTag("Score").FirstOrDefault(), 1, 0, 0f, 0f, anim, 1, null);
			demo.ChangeAlpha(Tags.FindGameObjectsWithTag("FireColumn").FirstOrDefault(), 1, 0, 0f, 0f, anim, 1, null);
			//scroll fire up
			demo.MoveTo(Fire, Fire.transform.position, new Vector3(Fire.transform.position.x, Fire.transform.position.y + 5.25f, Fire.transform.position.z), 0.75f, anim, 1, null);
			
			yield return new WaitForSeconds(.75f);
			//show gameover dialog
			DialogController.ShowGameOverGroup();
			Invoke("stopRecording",1);
			Invoke("showAd",1);
			StopCoroutine (ShowGameOver());
		}

		public void showAd()
		{
			// Counts games since the last reset; it is cleared only after two or more plays and
			// only while "remove_ads" is 0.
			if(playTime>=2)
			{
				print ("show ad");
				if(PlayerPrefs.GetInt("remove_ads",0)==0)
				{
				playTime = 0;
				}
			}
		}
		public void stopRecording()
		{
		}
		//show current highscore based on player highscore
		public void ShowHighScore ()
		{
			BestScore.text = "BEST " + PlayerPrefs.GetInt ("HighScore").ToString () + "  ";
			BestScore.alpha = 1;
		}
		//hide high score
		public void HideHighScore()
		{
			BestScore.alpha = 0;
		}
		
		/// <summary>
		/// Shows the first two tap hints and hides the other two.
		/// </summary>
		public void ShowTapPause()
		{
			Tap1.SetActive (true);
			Tap2.SetActive (true);
			Tap3.SetActive (false);
			Tap4.SetActive (false);
		}
		public void HideTapPause()
		{
			Tap1.SetActive (false);
			Tap2.SetActive (false);
			Tap3.SetActive (false);
			Tap4.SetActive (false);
		}
		public void ShowTap()
		{	
			// The first leaf's tag picks the hint: "lleft" shows Tap1 and "lright" shows Tap2.
			// HideTap clears the same one.
			if (arrLeaf [0] != null) {
				if (arrLeaf [0].HasTag ("lleft")) {
					Tap1.SetActive (true);
					print("left0");
				} else if (arrLeaf [0].HasTag ("lright")) {
					Tap2.SetActive (true);
					print("right0");
				}
			}
			if (Player.GetComponent<Player> ().countStep >= 1) {
			}
		}
		public void HideTap()
		{
			if (arrLeaf[0] != null) {
				if (arrLeaf [0].HasTag ("lleft")) {
					Tap1.SetActive (false);
				} else if (arrLeaf [0].HasTag ("lright")) {
					Tap2.SetActive (false);
				}
			} 
		}
		public void rePlay()
		{
			// Reloading the scene runs Start again, which calls SetUp and increments playTime.
			Application.LoadLevel ("PlayScreen");
		}
		#endregion
	}
}
