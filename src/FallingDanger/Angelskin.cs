/*
 * Each frame, sets this skin button from saved prefs: child 0 is active only while
 * "spookysIjungtiPref" is 1, and otherwise child 1 shows the buy-previous hint. angelB sets
 * SkinPasirinkimas.skin to 5 and shows resetI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace FallingDanger
{
	public class Angelskin : MonoBehaviour
	{
		private GameObject resetI;

		void Start()
		{
			resetI = FD_References.Instance.ResetI;
		}

		void Update()
		{
			int i = PlayerPrefs.GetInt("spookysIjungtiPref");
			if (i == 1)
			{
				transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.BUY_PREVIOUS_FIRST;
				transform.GetChild(1).gameObject.SetActive(true);
			}

			// This check runs after the first one, so an "angelIsjungtiPref" of 1 overrides both
			// branches: child 0 is hidden, child 1 shows the select hint and the Button is
			// enabled.
			int i2 = PlayerPrefs.GetInt("angelIsjungtiPref");
			if (i2 == 1)
			{
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(1).gameObject.GetComponent<Text>().text = SkinPasirinkimas.TAP_TO_SELECT_SKIN;
				transform.GetChild(1).gameObject.SetActive(true);
				GetComponent<Button>().enabled = true;
			}
		}
		public void angelB()
		{
			SkinPasirinkimas.skin = 5;
			resetI.SetActive(true);
		}
	}
}
