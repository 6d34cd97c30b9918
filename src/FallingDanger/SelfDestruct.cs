/*
 * Destroys its GameObject once countDown seconds have passed since it was enabled, or earlier if
 * GameModeProgression.onStageSwitchTrigger fires.
 */
using UnityEngine;

namespace FallingDanger
{
	public class SelfDestruct : MonoBehaviour
	{
		private float timer;
		public float countDown = 10f;
		private UnityEngine.Events.UnityAction transitionCb;

		void OnEnable()
		{
			timer = countDown;
			// The lambda is stored in a field so that OnDisable can remove the same delegate
			// instance it added.
			transitionCb = () =>
			{
				if (gameObject != null)
				{
					Destroy(gameObject);
				}
			};
			GameModeProgression.onStageSwitchTrigger.AddListener(transitionCb);
		}

		void OnDisable()
		{
			GameModeProgression.onStageSwitchTrigger.RemoveListener(transitionCb);
		}

		void Update()
		{
			timer -= Time.deltaTime;
			if (timer <= 0.0f)
			{
				Destroy(gameObject);
			}
		}
	}
}
