/*
 * Vibrates the device only when preference vibrateOn is 1, its default.
 */
using UnityEngine;

namespace JumpingSky
{
	public class VibrateControl : MonoBehaviour {

		public static void vibrate(){
			int setting_on = PlayerPrefs.GetInt ("vibrateOn", 1);
			if (setting_on == 1) {
				Handheld.Vibrate ();
			}

		}


	}
}
