/*
 * Unlocks the Spooky entry for 100 gold. PirktiP charges the gold, refreshes both gold labels,
 * enables the Spooky button and hides the Spooky100 overlay. The spoOff flag records the purchase:
 * Start restores it and Update writes it back every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class SpookyPirkti : MonoBehaviour
	{
		public Text goldText;
		public Text goldTextEnd;
		/// <summary>
		/// The key is public and static, so code can read it without an instance.
		/// </summary>
		public static string PLAYERPREFS_KEY = "spoip";
		public int spoOff;

		Image image;
		Button pirkti;

		public const int PRICE = 100;

		void Start()
		{
			pirkti = FD_References.Instance.Spooky.GetComponent<Button>();
			image = FD_References.Instance.Spooky100.GetComponent<Image>();

			int spoip = PlayerPrefs.GetInt(PLAYERPREFS_KEY);
			spoOff = spoip;

			if (spoOff == 1)
			{
				pirkti.enabled = true;
				image.enabled = false;
			}
		}

		public void PirktiP()
		{
			// With 100 gold the purchase goes through and leaves 0; with 99 nothing changes.
			if (GoldScript.gold >= PRICE)
			{
				GoldScript.gold -= PRICE;
				SetGoldText();
				pirkti.enabled = true;
				image.enabled = false;
				spoOff = 1;
			}
		}

		void Update()
		{
			PlayerPrefs.SetInt(PLAYERPREFS_KEY, spoOff);
		}

		void SetGoldText()
		{
			goldText.text = "" + GoldScript.gold.ToString();
			goldTextEnd.text = "" + GoldScript.gold.ToString();
		}
	}
}
