/*
 * Enables the Swamp button once SwampPirkti.swOff is 1, checking in Awake and again every frame so
 * that a purchase made later takes effect. SwampM shows mapCh and sets the map index to 6 after
 * 0.35 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class Swamp : MonoBehaviour
	{
		public GameObject mapCh;

		Button pirkti;

		void Awake()
		{
			pirkti = FD_References.Instance.Swamp.GetComponent<Button>();
			if (SwampPirkti.swOff == 1)
			{
				pirkti.enabled = true;
			}
		}

		public void SwampM()
		{
			StartCoroutine(MyCoroutine());
			mapCh.SetActive(true);
		}

		/// <summary>
		/// Only ever enables the button; it never disables it.
		/// </summary>
		void Update()
		{
			if (SwampPirkti.swOff == 1)
			{
				pirkti.enabled = true;
			}
		}

		IEnumerator MyCoroutine()
		{
			yield return new WaitForSeconds(0.35f);
			MapPasirinkimas.map = 6;
		}
	}
}
