/*
 * Unlocks the Heaven entry for 1000 gold. PirktiP charges the gold, refreshes both gold labels,
 * enables the Heaven button and hides the Heaven100 overlay. The hOff flag records the purchase:
 * Start restores it from the "hip" pref and Update writes it back every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class HeavenPirkti : MonoBehaviour
	{
		public Text goldText;
		public Text goldTextEnd;
		public int hOff;

		Image image;
		Button pirkti;

		public const int PRICE = 1000;

		void Start()
		{
			pirkti = FD_References.Instance.Heaven.GetComponent<Button>();
			image = FD_References.Instance.Heaven100.GetComponent<Image>();

			int hip = PlayerPrefs.GetInt("hip");
			hOff = hip;

			if (hOff == 1)
			{
				pirkti.enabled = true;
				image.enabled = false;
			}
		}

		public void PirktiP()
		{
			// A balance exactly equal to PRICE passes and leaves 0 gold; a lower balance changes
			// nothing.
			if (GoldScript.gold >= PRICE)
			{
				GoldScript.gold -= PRICE;
				SetGoldText();
				pirkti.enabled = true;
				image.enabled = false;
				hOff = 1;
			}
		}

		void Update()
		{
			PlayerPrefs.SetInt("hip", hOff);
		}

		void SetGoldText()
		{
			goldText.text = "" + GoldScript.gold.ToString();
			goldTextEnd.text = "" + GoldScript.gold.ToString();
		}
	}
}
