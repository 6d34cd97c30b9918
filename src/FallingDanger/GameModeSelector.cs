/*
 * Holds one persistent selector that switches between two GameModeProgression objects. It picks
 * one from the saved "lvlPref" setting whenever it is enabled. Only the current progression is
 * left enabled, and it is started through Begin.
 */
using UnityEngine;

namespace FallingDanger
{
	[ScriptOrder(-96)]
	public class GameModeSelector : MonoBehaviour
	{
		public enum FD_GAME_MODE
		{
			CASUAL = 0,
			CHALLENGE = 1
		}

		public static GameModeSelector _instance;

		public GameModeProgression casual;

		public GameModeProgression challenge;

		public GameModeProgression currentProgression;

		/// <summary>
		/// Keeps the first GameModeSelector that wakes. Any later copy destroys its own GameObject
		/// and leaves the instance as it is.
		/// </summary>
		private void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Object.Destroy(gameObject);
				return;
			}
			_instance = this;
			Object.DontDestroyOnLoad(this);
		}

		private void OnEnable()
		{
			// A missing key reads as 0, so anything but 1 selects challenge. LvlD saves 1, which
			// means casual.
			SelectMode(PlayerPrefs.GetInt("lvlPref") == 1 ? FD_GAME_MODE.CASUAL : FD_GAME_MODE.CHALLENGE);
		}

		public void SelectMode(FD_GAME_MODE mode)
		{
			// The previous progression is disabled first, so the two are never enabled together.
			if (currentProgression != null)
			{
				currentProgression.enabled = false;
			}
			switch (mode)
			{
			case FD_GAME_MODE.CASUAL:
				currentProgression = casual;
				break;
			case FD_GAME_MODE.CHALLENGE:
				currentProgression = challenge;
				break;
			// Casts of other integers to the enum land here and fall back to challenge.
			default:
				currentProgression = challenge;
				break;
			}
			currentProgression.enabled = true;
			currentProgression.Begin();
		}
	}
}
