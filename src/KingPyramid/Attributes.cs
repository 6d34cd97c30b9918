using UnityEngine;

namespace KingPyramid
{
	/// <summary>
	/// The player's saved attributes: the gems.
	/// </summary>
	public static class Attributes
	{
		public static int gems
		{
			get { return PlayerPrefs.GetInt("KingPyramid.gems", 0); }
			set { PlayerPrefs.SetInt("KingPyramid.gems", value); }
		}
	}
}
