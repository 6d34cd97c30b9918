/*
 * Animates a fire by showing one of eight scene objects, Fire1 to Fire8, at a time. Start finds
 * them and leaves only Fire1 active. Update advances a timer that hides the current frame and
 * shows the next.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Fire : MonoBehaviour
	{
		public float ctime;

		private GameObject f1;

		private GameObject f2;

		private GameObject f3;

		private GameObject f4;

		private GameObject f5;

		private GameObject f6;

		private GameObject f7;

		private GameObject f8;

		private void Start()
		{
			// All lookups run before any deactivation because GameObject.Find returns only active
			// objects.
			f1 = GameObject.Find("Fire1");
			f2 = GameObject.Find("Fire2");
			f3 = GameObject.Find("Fire3");
			f4 = GameObject.Find("Fire4");
			f5 = GameObject.Find("Fire5");
			f6 = GameObject.Find("Fire6");
			f7 = GameObject.Find("Fire7");
			f8 = GameObject.Find("Fire8");
			f2.SetActive(false);
			f3.SetActive(false);
			f4.SetActive(false);
			f5.SetActive(false);
			f6.SetActive(false);
			f7.SetActive(false);
			f8.SetActive(false);
		}

		/// <summary>
		/// Steps through the eight frames every 0.1 s and loops at 0.8 s.
		/// </summary>
		private void Update()
		{
			// Example: at ctime 0.35 only the 0.3 branch runs, hiding Fire3 and showing Fire4.
			ctime += Time.deltaTime;
			if (ctime >= 0.8f)
			{
				// At 0.8 the timer resets to 0 and the cycle wraps from Fire8 to Fire1.
				f8.SetActive(false);
				f1.SetActive(true);
				ctime = 0f;
			}
			else if (ctime >= 0.7f)
			{
				f7.SetActive(false);
				f8.SetActive(true);
			}
			else if (ctime >= 0.6f)
			{
				f6.SetActive(false);
				f7.SetActive(true);
			}
			else if (ctime >= 0.5f)
			{
				f5.SetActive(false);
				f6.SetActive(true);
			}
			else if (ctime >= 0.4f)
			{
				f4.SetActive(false);
				f5.SetActive(true);
			}
			else if (ctime >= 0.3f)
			{
				f3.SetActive(false);
				f4.SetActive(true);
			}
			else if (ctime >= 0.2f)
			{
				f2.SetActive(false);
				f3.SetActive(true);
			}
			else if (ctime >= 0.1f)
			{
				f1.SetActive(false);
				f2.SetActive(true);
			}
		}
	}
}
