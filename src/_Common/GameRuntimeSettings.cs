using UnityEngine;

namespace _Common
{
	/// <summary>
	/// Where a game starts and how the screen is held.
	/// </summary>
	public class GameRuntimeSettings : ScriptableObject
	{
		public string entrySceneName;
		public ScreenOrientation defaultScreenOrientation = ScreenOrientation.Portrait;
	}
}
