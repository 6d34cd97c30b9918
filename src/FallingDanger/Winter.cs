/*
 * WintertM shows mapCh at once, then after a 0.35 s coroutine wait sets the shared
 * MapPasirinkimas.map to 4.
 */
using System.Collections;

using UnityEngine;

namespace FallingDanger
{
	public class Winter : MonoBehaviour
	{
		public GameObject mapCh;

		public void WintertM()
		{
			StartCoroutine(MyCoroutine());
			mapCh.SetActive(true);
		}

		IEnumerator MyCoroutine()
		{
			yield return new WaitForSeconds(0.35f);
			MapPasirinkimas.map = 4;
		}
	}
}
