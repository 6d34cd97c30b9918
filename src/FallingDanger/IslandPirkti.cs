/*
 * Unlocks the Island entry for 250 gold. PirktiP charges the gold, refreshes both gold labels,
 * enables the Island button and hides the Island100 overlay. The iOff flag records the purchase:
 * Start restores it from the "iip" pref and Update writes it back every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class IslandPirkti : MonoBehaviour
	{
		public Text goldText;
		public Text goldTextEnd;
		public int iOff;

		Image image;
		Button pirkti;

		public const int PRICE = 250;

		void Start()
		{
			pirkti = FD_References.Instance.Island.GetComponent<Button>();
			image = FD_References.Instance.Island100.GetComponent<Image>();

			int iip = PlayerPrefs.GetInt("iip");
			iOff = iip;

			if (iOff == 1)
			{
				pirkti.enabled = true;
				image.enabled = false;
			}
		}

		public void PirktiP()
		{
			// With 250 gold the purchase goes through and leaves 0; with 249 nothing changes.
			if (GoldScript.gold >= PRICE)
			{
				GoldScript.gold -= PRICE;
				SetGoldText();
				pirkti.enabled = true;
				image.enabled = false;
				iOff = 1;
			}
		}

		void Update()
		{
			PlayerPrefs.SetInt("iip", iOff);
		}

		void SetGoldText()
		{
			goldText.text = "" + GoldScript.gold.ToString();
			goldTextEnd.text = "" + GoldScript.gold.ToString();
		}
	}
}
