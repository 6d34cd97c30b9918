/*
 * Changer swaps UI state. It hides swipe, shows on, exit and resetI, and hides this object's Text,
 * which must exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class LevelChanger : MonoBehaviour
	{
		public GameObject on;

		public GameObject exit;

		public GameObject swipe;

		public GameObject resetI;

		public void Changer()
		{
			swipe.SetActive(false);
			on.SetActive(true);
			exit.SetActive(true);
			gameObject.GetComponent<Text>().enabled = false;
			resetI.SetActive(true);
		}
	}
}
