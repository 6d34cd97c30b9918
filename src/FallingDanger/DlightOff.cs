/*
 * Hides the scene light held in FD_References while this is enabled and restores it on disable.
 */
using UnityEngine;

namespace FallingDanger
{
	public class DlightOff : MonoBehaviour
	{
		private void OnEnable()
		{
			FD_References.Instance.Light.SetActive(false);
		}

		private void OnDisable()
		{
			// During teardown the references or the light may already be destroyed, hence the
			// check.
			if (FD_References.Instance && FD_References.Instance.Light)
			{
				FD_References.Instance.Light.SetActive(true);
			}
		}
	}
}
