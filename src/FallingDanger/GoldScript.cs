using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// The player's gold, which buys maps and skins; kept saved ("goldPref") as it changes.
	/// </summary>
	public static class GoldScript
	{
		public static int gold
		{
			get { return PlayerPrefs.GetInt("goldPref"); }
			set { PlayerPrefs.SetInt("goldPref", value); }
		}
	}
}
