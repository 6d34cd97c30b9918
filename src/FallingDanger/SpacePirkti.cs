/*
 * Unlocks the Space entry for 2000 gold. PirktiP charges the gold, refreshes both gold labels,
 * hides the Space100 overlay and enables the Space button. The sOff flag records the purchase:
 * Start restores it from the "sip" pref and Update writes it back every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class SpacePirkti : MonoBehaviour
	{
		public Text goldText;
		public Text goldTextEnd;
		public int sOff;

		Image image;
		Button pirkti;

		public const int PRICE = 2000;

		void Start()
		{
			pirkti = FD_References.Instance.Space.GetComponent<Button>();
			image = FD_References.Instance.Space100.GetComponent<Image>();

			int sip = PlayerPrefs.GetInt("sip");
			sOff = sip;

			if (sOff == 1)
			{
				pirkti.enabled = true;
				image.enabled = false;
			}
		}

		public void PirktiP()
		{
			// With 2000 gold the purchase goes through and leaves 0; with less, nothing changes.
			if (GoldScript.gold >= PRICE)
			{
				GoldScript.gold -= PRICE;
				SetGoldText();
				image.enabled = false;
				pirkti.enabled = true;
				sOff = 1;
			}
		}

		void Update()
		{
			PlayerPrefs.SetInt("sip", sOff);
		}

		void SetGoldText()
		{
			goldText.text = "" + GoldScript.gold.ToString();
			goldTextEnd.text = "" + GoldScript.gold.ToString();
		}
	}
}
