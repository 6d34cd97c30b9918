/*
 * Holds shared helpers and constants: a click-distance test, PlayerPrefs key names, character
 * prices and unlock-flag keys.
 */
using UnityEngine;

namespace JumpingSky
{
	public class Contant : MonoBehaviour {
		/// <summary>
		/// Returns true when both axis gaps are within their limits, inclusive. For (0,0) and
		/// (0.3,-0.2) with maxX 0.5 and maxY 0.1 it is false, since 0.2 exceeds 0.1.
		/// </summary>
		public static bool checkClick(Vector3 vector1, Vector3 vector2,
			float maxX, float maxY)
		{
			if (Mathf.Abs (vector1.x - vector2.x) <= maxX && Mathf.Abs (vector1.y - vector2.y) <= maxY)
				return true;
			return false;
		}

		public static string PrefsHighScore = "HighScore";
		public static string  PrefsScore = "Score";
		public static string PrefsDiamond = "Diamond";
		public static string PrefsLeafSide = "LeafSide";
		public static string PrefsSound = "Sound";
		public static string PrefsCharacterID = "CharacterID";

		public static int FOX_PRICE = 200;
		public static int RABBIT_PRICE = 500;
		public static int DEER_PRICE = 1000;
		public static int BOY_PRICE = 2000;
		public static int ALIEN_PRICE = 4000;

		public static string IS_UNLOCK_FOX = "isUnlockFox";
		public static string IS_UNLOCK_RABBIT = "isUnlockRabit";
		public static string IS_UNLOCK_DEER = "isUnlockDeer";
		public static string IS_UNLOCK_BOY = "isUnlockBoy";
		public static string IS_UNLOCK_ALIEN = "isUnlockAlien";
	}
}
