/*
 * Unlocks the Winter entry for 50 gold. PirktiP charges the gold, refreshes both gold labels,
 * enables the Winter button and hides the Winter100 overlay. The wOff flag records the purchase:
 * Start restores it from the "wip" pref and Update writes it back every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class WinterPirkti : MonoBehaviour
	{
		public Text goldText;
		public Text goldTextEnd;
		public int wOff;

		Image image;
		Button pirkti;

		public const int PRICE = 50;

		void Start()
		{
			pirkti = FD_References.Instance.Winter.GetComponent<Button>();
			image = FD_References.Instance.Winter100.GetComponent<Image>();

			int wip = PlayerPrefs.GetInt("wip");
			wOff = wip;

			if (wOff == 1)
			{
				pirkti.enabled = true;
				image.enabled = false;
			}
		}

		public void PirktiP()
		{
			// With 50 gold the purchase goes through and leaves 0; with 49 nothing changes.
			if (GoldScript.gold >= PRICE)
			{
				GoldScript.gold -= PRICE;
				SetGoldText();
				pirkti.enabled = true;
				image.enabled = false;
				wOff = 1;
			}
		}

		void Update()
		{
			PlayerPrefs.SetInt("wip", wOff);
		}

		void SetGoldText()
		{
			goldText.text = "" + GoldScript.gold.ToString();
			goldTextEnd.text = "" + GoldScript.gold.ToString();
		}
	}
}
