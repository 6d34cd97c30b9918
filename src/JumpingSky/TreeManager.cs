/*
 * Sets up one tree segment of three leaf rows: each row hides its left or right leaf and may put a
 * gold or rocket item on the leaf it keeps. A PlayerPrefs counter under Contant.PrefsLeafSide
 * keeps the left/right balance across segments: keeping the right leaf subtracts 1, keeping the
 * left adds 1, and fixed limits force a side when the counter drifts too far. Rockets appear only
 * after the player's countStep exceeds the world's stepforRocket, and placing one resets
 * countStep.
 */
using UnityEngine;

using Hellmade;
using UnityEngine.SceneManagement;
using PigeonCoopToolkit.AllTheTags;

namespace JumpingSky
{
	public class TreeManager : MonoBehaviour
	{
		public GameObject leafLeft1;
		public GameObject leafLeft2;
		public GameObject leafLeft3;
		public GameObject leafRight1;
		public GameObject leafRight2;
		public GameObject leafRight3;
		public GameObject ItemRocket;
		public GameObject ItemGold;
		public float percentGold;
		public float percentRocket;
		bool canRandomRocket = false;
		private Player Player;

		// Use this for initialization
		void Start ()
		{

		}

		public void SetCountLeafSide (int x)
		{
			// Adds x to the stored counter instead of replacing it; a missing key reads as 0.
			PlayerPrefs.SetInt (Contant.PrefsLeafSide, PlayerPrefs.GetInt (Contant.PrefsLeafSide) + x);
		}

		public int GetCountLeafSide ()
		{
			return PlayerPrefs.GetInt (Contant.PrefsLeafSide);
		}

		public void RandomLeaf ()
		{

			// Player and WorldController are looked up on every call, by the "Player" tag and the
			// PlayScreen/World path.
			Player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
			WorldController world = GameObject.Find ("PlayScreen").gameObject.transform.Find ("World").gameObject.GetComponent<WorldController> ();
			// Example: with stepforRocket 10, a countStep of 11 enables rockets until RandomItem
			// places one.
			if (Player.countStep > world.stepforRocket) {
				canRandomRocket = true;
			}
			// Random.Range with ints excludes its upper bound, so each value is 0 or 1 and the
			// random branches always keep one leaf.
			int rnd1 = Random.Range (0, 2);
			int rnd2 = Random.Range (0, 2);
			int rnd3 = Random.Range (0, 2);

			// Rows 1 and 3 force right at ≥1 and left at ≤-2, row 2 at ≥2 and ≤-1. Trace: counter
			// 0, rnd1 1 keeps left → 1; rnd2 1 keeps left → 2; row 3 is forced right → 1.
			if (GetCountLeafSide () >= 1) {
				leafLeft1.SetActive (false);
				RandomItem (leafRight1);
				SetCountLeafSide (-1);
			} else if (GetCountLeafSide () <= -2) {
				SetCountLeafSide (1);
				leafRight1.SetActive (false);
				RandomItem (leafLeft1);
			} else {
				if (rnd1 == 0) {
					leafLeft1.SetActive (false);
					RandomItem (leafRight1);
					SetCountLeafSide (-1);
				} else if (rnd1 == 1) {
					SetCountLeafSide (1);
					leafRight1.SetActive (false);
					RandomItem (leafLeft1);
				}
			}

			if (GetCountLeafSide () >= 2) {
				leafLeft2.SetActive (false);
				RandomItem (leafRight2);
				SetCountLeafSide (-1);
			} else if (GetCountLeafSide () <= -1) {
				SetCountLeafSide (1);
				leafRight2.SetActive (false);
				RandomItem (leafLeft2);
			} else {
				if (rnd2 == 0) {
					leafLeft2.SetActive (false);
					RandomItem (leafRight2);
					SetCountLeafSide (-1);
				} else if (rnd2 == 1) {
					SetCountLeafSide (1);
					leafRight2.SetActive (false);
					RandomItem (leafLeft2);
				}
			}

			if (GetCountLeafSide () >= 1) {
				leafLeft3.SetActive (false);
				RandomItem (leafRight3);
				SetCountLeafSide (-1);
			} else if (GetCountLeafSide () <= -2) {
				SetCountLeafSide (1);
				leafRight3.SetActive (false);
				RandomItem (leafLeft3);
			} else {
				if (rnd3 == 0) {
					leafLeft3.SetActive (false);
					RandomItem (leafRight3);
					SetCountLeafSide (-1);
				} else if (rnd3 == 1) {
					SetCountLeafSide (1);
					leafRight3.SetActive (false);
					RandomItem (leafLeft3);
				}
			}
		}

		public void RandomItem (GameObject Leaf)
		{
			Vector3 point = Leaf.transform.Find ("ItemPoint").position;
			// Random.Range(0, 100) gives 0–99, so with "<=" a percentGold of 10 matches 11 values,
			// an 11% chance. The rocket roll is separate and is only reached when the gold roll
			// fails.
			if (UnityEngine.Random.Range (0, 100) <= percentGold) {
				GameObject item = Instantiate (ItemGold, point, Quaternion.identity) as GameObject;
				item.transform.parent = Leaf.transform;
			} else if (UnityEngine.Random.Range (0, 100) <= percentRocket && canRandomRocket) {
				GameObject item = Instantiate (ItemRocket, point, Quaternion.identity) as GameObject;
				item.transform.parent = Leaf.transform;
				// A placed rocket blocks further rockets and resets the player's step count.
				item.GetComponent<SpriteRenderer> ().sortingLayerName = "leaf2";
				item.GetComponent<SpriteRenderer> ().sortingOrder = 1;
				Player.countStep = 0;
				canRandomRocket = false;
			}
		}
	}
}
