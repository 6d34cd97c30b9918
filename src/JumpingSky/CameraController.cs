/*
 * Drives the camera and the sky backdrop as the player climbs. Each frame, Update keeps the camera
 * within distance of the player. It then uses world.Score to pick a sky stage. Below sky1Score it
 * spawns wind and starts timed clouds; from sky1Score it fades sky1 and scatters stars; from
 * sky2Score it fades sky2, clears clouds and stars, and starts timed planets. Spawned objects are
 * parented under EffectGroup and tracked in three ArrayLists, which Start must create before
 * Update runs.
 */
using System;
using System.Collections;
using UnityEngine;


namespace JumpingSky
{
	public class CameraController : MonoBehaviour {

		GameObject Player;
		public GameObject Wind;
		public GameObject Clound;

		public GameObject Star;
		public GameObject Plannet1;
		public GameObject Plannet2;
		public GameObject Plannet3;
		public GameObject Plannet4;
		public GameObject Plannet5;

		public GameObject EffectGroup;
		public WorldController world;
		public float distance;
		public float sky1Score;
		public float sky2Score;
		public float percentEffWind;

		public float numberClound;
		public float numberStar;
		public float numberPlannet;
		public GameObject sky1;
		public GameObject sky2;
		public GameObject sky3;

		public Transform CloundPoint;
		public Transform PlanetPoint;

		/// <summary>
		/// These lists hold the spawned clouds, stars and planets; a null cloud or planet list
		/// tells that stage's timed spawner to cancel itself.
		/// </summary>
		ArrayList arrClound;
		ArrayList arrStar;
		ArrayList arrPlannet;
		// Use this for initialization
		void Start () {
			Player = GameObject.FindGameObjectWithTag ("Player");
			arrClound = new ArrayList ();
			arrStar = new ArrayList ();
			arrPlannet = new ArrayList ();
		}

		/// <summary>
		/// RandomClound calls this every five seconds, and each call adds at most one cloud until
		/// numberClound are alive. With numberClound 3, clouds appear at roughly 0, 5 and 10
		/// seconds.
		/// </summary>
		void addCloundOnTime(){
			if (arrClound == null) {
				CancelInvoke ("addCloundOnTime");
				return;
			}
			if (arrClound.Count < numberClound) {
				print ("add clound");
				float x = UnityEngine.Random.Range (-3f, 3f);
				float y = UnityEngine.Random.Range (-7f ,5f);
				GameObject ob = GameObject.Instantiate (Clound
					,new Vector3(),Quaternion.identity) as GameObject;
				ob.transform.parent = EffectGroup.transform;
				// The offsets are relative to EffectGroup's height, so clouds appear from 7 units
				// below to 5 above the effect layer, and up to 3 units to either side.
				ob.GetComponent<Clound> ().SetPosition (x
					,y + EffectGroup.transform.position.y);
				arrClound.Add (ob);
			}
		}

		void RandomClound(){
			InvokeRepeating ("addCloundOnTime", 0, 5);

		}

		void DeleteClound(){
			for (int i = 0; i < arrClound.Count; i++) {
				Destroy (arrClound [i] as UnityEngine.Object);
			}
			arrClound.Clear ();
			arrClound = null;
		}

		void RandomStar(){
			for (int i = 0; i < numberStar; i++) {
				float x = UnityEngine.Random.Range (-4f, 4f);
				float y = UnityEngine.Random.Range (-7f ,5f);
				GameObject ob = GameObject.Instantiate (Star
					,new Vector3(),Quaternion.identity) as GameObject;
				ob.transform.parent = EffectGroup.transform;
				ob.GetComponent<Star1> ().SetPosition (x
					,y + EffectGroup.transform.position.y);
				arrStar.Add (ob);
			}
		}

		void DeleteStar(){
			for (int i = 0; i < numberStar; i++) {
				Destroy (arrStar [i] as UnityEngine.Object);
			}
			arrStar.Clear ();
		}

		GameObject CreatePlannet(int id){
			GameObject plannet = null;
			// Ids above 1 are rerolled to any of the five planets; only the first two get fixed
			// prefabs.
			if (id > 1) {
				// Integer Range excludes the upper bound, giving 0 to 4.
				id = UnityEngine.Random.Range (0, 5);
			}
			switch (id) {
			case 0:
				plannet = GameObject.Instantiate (Plannet1
					, new Vector3 (), Quaternion.identity) as GameObject;
				break;
			case 1:
				plannet = GameObject.Instantiate (Plannet2
					, new Vector3 (), Quaternion.identity) as GameObject;
				break;
			case 2:
				plannet = GameObject.Instantiate (Plannet3
					, new Vector3 (), Quaternion.identity) as GameObject;
				break;
			case 3:
				plannet = GameObject.Instantiate (Plannet4
					, new Vector3 (), Quaternion.identity) as GameObject;
				break;
			case 4:
				plannet = GameObject.Instantiate (Plannet5
					, new Vector3 (), Quaternion.identity) as GameObject;
				break;
			}
			return plannet;
		}

		/// <summary>
		/// This runs every ten seconds once RandomPlannet starts, and it cancels its own repeat
		/// after DeletePlannet has nulled the list.
		/// </summary>
		void addPlannetOnTime(){
			if (arrPlannet == null) {
				CancelInvoke ("addPlannetOnTime");
				return;
			}
			if (arrPlannet.Count < numberPlannet) {
				float x = UnityEngine.Random.Range (-4f, 4f);
				float y = UnityEngine.Random.Range (-7f ,5f);
				// Passing Count + 1 means the first planet (empty list, id 1) is Plannet2; later
				// ids are at least 2 and get rerolled in CreatePlannet.
				GameObject ob = CreatePlannet(arrPlannet.Count + 1);
				ob.transform.parent = EffectGroup.transform;
				ob.GetComponent<Plannet> ().SetPosition (x
					,y + EffectGroup.transform.position.y);
				arrPlannet.Add (ob);
			}
		}

		void RandomPlannet(){
			InvokeRepeating ("addPlannetOnTime", 0, 10);

		}

		void DeletePlannet(){
			for (int i = 0; i < arrPlannet.Count; i++) {
				Destroy (arrPlannet [i] as UnityEngine.Object);
			}
			arrPlannet.Clear ();
			arrPlannet = null;
		}

		// Update is called once per frame
		void Update () {
			//If the game is state running or when player dives
			if (world.State == WorldController.GameSate.RUNNING
				|| world.State == WorldController.GameSate.REPLAY) {
				//Get the player's position
				Vector3 targetPos = Player.transform.position;
				//If the player's current position is higher than the calculated 
				//camera position
				if (targetPos.y >= (transform.position.y + distance)) {
					//then keep the camera on track - which is distance above the player
					this.transform.position = new Vector3 (transform.position.x
						, Player.transform.position.y - distance
						, transform.position.z);
				}
				//If the player falls below the calculated camera position
				if (Player.transform.position.y <= (transform.position.y - distance)) {
					//Keep the camera on track
					this.transform.position = new Vector3 (transform.position.x
						, Player.transform.position.y + distance
						, transform.position.z);
				}
			}

			// In the sky1 stage, the alpha check starts the fade and star scatter while sky1 is
			// still fully opaque, and the fade then moves alpha away from 1.
			if (world.State == WorldController.GameSate.RUNNING 
				&& world.Score >= sky1Score 
				&& world.Score < sky2Score) {
				Color c = sky1.GetComponent<SpriteRenderer> ().color;
				if (c.a == 1) {
					Keyframe[] arr = new Keyframe[2];
					arr[0] = new Keyframe (0, 0);
					arr[1] = new Keyframe (1, 1);
					// This fades sky1 from alpha 1 to 0 over half a second on a linear curve,
					// played once.
					demo.ChangeAlpha (sky1, 1, 0, 0.5f, 0, arr, 1, null);

					RandomStar ();
				}
			} else if (world.State == WorldController.GameSate.RUNNING 
				&& world.Score >= sky2Score) {
				
				// DeleteClound clearing arrClound to null is what stops this block from running
				// again.
				if (sky2.GetComponent<SpriteRenderer> ().color.a == 1 && arrClound != null) {
					print ("bg 3");
					Keyframe[] arr = new Keyframe[2];
					arr[0] = new Keyframe (0, 0);
					arr[1] = new Keyframe (1, 1);
					demo.ChangeAlpha (sky2, 1, 0, 0.5f, 0, arr, 1, null);
					DeleteClound ();
					// Stars are cleared and scattered afresh, so the planet stage starts with a
					// new set.
					DeleteStar ();
					RandomStar ();
					RandomPlannet ();
				}
			}

			// Random.Range(0, 1000) yields 0 to 999, so percentEffWind is a per-frame chance in
			// thousandths: a value of 5 gives a wind about once every 200 frames while the score
			// is below sky1Score.
			if (world.State == WorldController.GameSate.RUNNING 
				&& world.Score >= 0 
				&& world.Score < sky1Score 
				&& UnityEngine.Random.Range (0, 1000) < percentEffWind) {


				Vector3 CamPosition;
				// The wind spawns at the camera's x and y, but at z 0.
				CamPosition = new Vector3 (transform.position.x
					,transform.position.y
					,0.0f);
				Instantiate (Wind
					,CamPosition
					,Quaternion.identity);
			}

			// Clouds start once the score reaches 4. After DeleteClound has nulled the list,
			// reading Count throws, and the empty catch lets the frame continue without restarting
			// clouds.
			if (world.State == WorldController.GameSate.RUNNING 
				&& world.Score >= 4
				&& world.Score < sky1Score) {
				try{
					if (arrClound.Count == 0 && arrClound != null)
						RandomClound ();
				}catch{
				}
			}
		}
	}
}
