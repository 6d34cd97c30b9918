using UnityEngine;

namespace _Common._Analytics
{
	/// <summary>
	/// Notes when a game session starts.
	/// </summary>
	public class GameSessionDurationTracker
	{
		public void LogGameSessionStart(string contextId)
		{
			Debug.Log(string.Format("Game session started: {0}", contextId));
		}
	}
}
