using UnityEngine;

namespace Get45
{
	/// <summary>
	/// The game's saved erase charges.
	/// </summary>
	public static class GameHandler
	{
		public static void addErase(int erases)
		{
			PlayerPrefs.SetInt("Get45.erases", PlayerPrefs.GetInt("Get45.erases", 0) + erases);
		}
	}
}
