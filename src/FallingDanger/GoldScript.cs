using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// The player's gold, which buys maps and skins; saved every frame and restored at start, like
	/// the other saved values of the game.
	/// </summary>
	public class GoldScript : MonoBehaviour
	{
		public static int gold;

		void Start()
		{
			gold = PlayerPrefs.GetInt("goldPref");
		}

		void Update()
		{
			PlayerPrefs.SetInt("goldPref", gold);
		}
	}
}
