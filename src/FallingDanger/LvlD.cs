/*
 * Closes a level. After a short delay it restores menu objects and the scene light. It resets
 * Score.lvlc and saves lvlPref as 1, which GameModeSelector reads as casual mode. The button
 * handlers also nudge the first child label.
 */
using System.Collections;
using UnityEngine;

namespace FallingDanger
{
	public class LvlD : MonoBehaviour
	{
		public GameObject off;

		public GameObject mapB;

		public Renderer vidinisS;

		private Renderer vidinis;

		private GameObject lvlNr;

		private GameObject lvlE;

		public GameObject mapCh;

		private GameObject dLight;

		private void Awake()
		{
			dLight = FD_References.Instance.Light;
		}

		private void Start()
		{
			lvlE = FD_References.Instance.LvlE;
			lvlNr = FD_References.Instance.LevelNr;
			vidinis = FD_References.Instance.Vidinis.GetComponent<Renderer>();
		}

		public void LevelDisable()
		{
			// mapCh shows at once; the rest follows 0.35 s later.
			StartCoroutine(MyCoroutine());
			mapCh.SetActive(true);
		}

		private IEnumerator MyCoroutine()
		{
			yield return new WaitForSeconds(0.35f);
			off.SetActive(true);
			Score.lvlc = 0;
			vidinis.enabled = true;
			lvlE.SetActive(true);
			lvlNr.SetActive(false);
			dLight.SetActive(true);
			mapB.SetActive(true);
			LvlE.lvlPref = 1;
			PlayerPrefs.SetInt("lvlPref", LvlE.lvlPref);
			// Deactivating this object stops its coroutines, so this must stay the last step.
			gameObject.SetActive(false);
		}

		public void _textAdjustPosOnButtonDown()
		{
			// Press moves the first child down 18 units and release moves it back. The two calls
			// must stay paired.
			Vector3 localPosition = transform.GetChild(0).localPosition;
			localPosition -= new Vector3(0f, 18f, 0f);
			transform.GetChild(0).localPosition = localPosition;
		}

		public void _textAdjustPosOnButtonUp()
		{
			Vector3 localPosition = transform.GetChild(0).localPosition;
			localPosition += new Vector3(0f, 18f, 0f);
			transform.GetChild(0).localPosition = localPosition;
		}
	}
}
