/*
 * Unlocks the swamp map for 100 gold and keeps the flag in the static swOff, which Swamp reads to
 * enable its button. Start loads the flag from the "swip" pref and hides the Swamp100 image if it
 * is set. PirktiP spends the gold and hides the image. Update saves the flag every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class SwampPirkti : MonoBehaviour
	{
		public Text goldText;
		public Text goldTextEnd;
		public static int swOff;

		Image image;

		public const int PRICE = 100;

		void Start()
		{
			image = FD_References.Instance.Swamp100.GetComponent<Image>();

			int swip = PlayerPrefs.GetInt("swip");
			swOff = swip;

			if (swOff == 1)
			{
				image.enabled = false;
			}
		}

		public void PirktiP()
		{
			if (GoldScript.gold >= PRICE)
			{
				GoldScript.gold -= PRICE;
				SetGoldText();
				image.enabled = false;
				swOff = 1;
			}
		}

		void Update()
		{
			PlayerPrefs.SetInt("swip", swOff);
		}

		void SetGoldText()
		{
			goldText.text = "" + GoldScript.gold.ToString();
			goldTextEnd.text = "" + GoldScript.gold.ToString();
		}
	}
}
