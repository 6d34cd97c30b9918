using UnityEngine;

namespace ArcadeBasketball
{
	/// <summary>
	/// The game's settings and the player's saved coins.
	/// </summary>
	public class BSKGameConfig
	{
		public static BSKGameConfig s_Instance = new BSKGameConfig();

		const string CoinKey = "ArcadeBasketball.coins";

		public void AddCoin(int coins)
		{
			PlayerPrefs.SetInt(CoinKey, PlayerPrefs.GetInt(CoinKey, 0) + coins);
		}
	}
}
