/*
 * IslandM shows mapCh at once, then after a 0.35 s coroutine wait sets the shared
 * MapPasirinkimas.map to 5.
 */
using System.Collections;

using UnityEngine;

namespace FallingDanger
{
	public class Island : MonoBehaviour
	{
		public GameObject mapCh;

		public void IslandM()
		{
			StartCoroutine(MyCoroutine());
			mapCh.SetActive(true);
		}

		IEnumerator MyCoroutine()
		{
			yield return new WaitForSeconds(0.35f);
			MapPasirinkimas.map = 5;
		}
	}
}
