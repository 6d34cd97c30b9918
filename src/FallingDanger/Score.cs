/*
 * Shows the highest wave on two texts, reading it from PlayerPrefs under highscorePrefsKey each
 * frame. When FallingStones.WaveCount exceeds it, the new value is saved and shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	public class Score : MonoBehaviour
	{
		public static int lvlc;

		public Text scoreText;

		public Text scoreTextEnd;

		public int score;

		public int highScore;

		public static string highscorePrefsKey = string.Empty;

		/// <summary>
		/// Every get and set goes straight to PlayerPrefs, with no cached copy.
		/// </summary>
		private int HighScore
		{
			get
			{
				return PlayerPrefs.GetInt(highscorePrefsKey);
			}
			set
			{
				PlayerPrefs.SetInt(highscorePrefsKey, value);
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
			int highScore = HighScore;
			string text = $"HIGHEST WAVE {highScore}";
			scoreText.text = text;
			scoreTextEnd.text = text;
			// Example: stored 4 and WaveCount 5 saves 5 and shows "HIGHEST WAVE 5".
			if (FallingStones.WaveCount > highScore)
			{
				HighScore = FallingStones.WaveCount;
				text = $"HIGHEST WAVE {HighScore}";
				scoreText.text = text;
				scoreTextEnd.text = text;
			}
		}
	}
}
