/*
 * Keeps a persisted ad countdown and keeps music sources unmuted. Start restores the timer and the
 * map and skin flags from PlayerPrefs, hides the ads object and caches the eight music
 * AudioSources. Update counts the static timer down, shows ads once it reaches zero and saves it
 * every frame.
 */
using UnityEngine;

namespace FallingDanger
{
	[ScriptOrder(-99)]
	public class PagrValdymas : MonoBehaviour
	{
		public static float timer;

		public static int mapsOff;

		public static int skinsOff;

		private GameObject newM;

		private GameObject newS;

		private GameObject ads;

		public float tpref;

		private AudioSource def;

		private AudioSource des;

		private AudioSource spa;

		private AudioSource win;

		private AudioSource swa;

		private AudioSource isl;

		private AudioSource hea;

		private AudioSource spo;

		private void Start()
		{
			ads = FD_References.Instance.ADS;
			ads.SetActive(false);
			// A missing key reads as 0, so on first run the ads appear on the first Update.
			tpref = PlayerPrefs.GetFloat("timerPref");
			timer = tpref;
			mapsOff = PlayerPrefs.GetInt("mapsOff");
			skinsOff = PlayerPrefs.GetInt("skinsOff");
			def = FD_References.Instance.DefaultM.GetComponent<AudioSource>();
			des = FD_References.Instance.DesertM.GetComponent<AudioSource>();
			spa = FD_References.Instance.SpaceM.GetComponent<AudioSource>();
			win = FD_References.Instance.WinterM.GetComponent<AudioSource>();
			swa = FD_References.Instance.SwampM.GetComponent<AudioSource>();
			isl = FD_References.Instance.IslandM.GetComponent<AudioSource>();
			hea = FD_References.Instance.HeavenM.GetComponent<AudioSource>();
			spo = FD_References.Instance.SpookyM.GetComponent<AudioSource>();
		}

		private void Update()
		{
			// The timer is not clamped. For example, 0.01 minus a 0.016 frame leaves -0.006, and
			// it then stops changing.
			if (timer > 0f)
			{
				timer -= Time.deltaTime;
			}
			if (timer <= 0f)
			{
				ads.SetActive(true);
			}
			// Saving every frame lets the countdown resume after a restart.
			PlayerPrefs.SetFloat("timerPref", timer);
			// Only enabled sources are unmuted. Disabled ones keep their mute state.
			if (def.enabled)
			{
				def.mute = false;
			}
			if (des.enabled)
			{
				des.mute = false;
			}
			if (spa.enabled)
			{
				spa.mute = false;
			}
			if (win.enabled)
			{
				win.mute = false;
			}
			if (swa.enabled)
			{
				swa.mute = false;
			}
			if (isl.enabled)
			{
				isl.mute = false;
			}
			if (hea.enabled)
			{
				hea.mute = false;
			}
			if (spo.enabled)
			{
				spo.mute = false;
			}
		}
	}
}
