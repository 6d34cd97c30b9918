using UnityEngine;

namespace CookieBlast
{
	/// <summary>
	/// The player's saved coins of this game.
	/// </summary>
	public class GameData
	{
		public static GameData instance = new GameData();

		const string CoinKey = "CookieBlast.coins";

		public static void ClearGameData()
		{
			PlayerPrefs.DeleteKey(CoinKey);
		}

		public int GetPlayerCoin()
		{
			return PlayerPrefs.GetInt(CoinKey, 0);
		}

		public void SavePlayerCoin(int coins)
		{
			PlayerPrefs.SetInt(CoinKey, coins);
		}
	}
}
