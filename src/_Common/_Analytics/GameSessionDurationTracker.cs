using UnityEngine;

namespace _Common._Analytics
{
	/// <summary>
	/// Notes when a game session starts.
	/// </summary>
	public class GameSessionDurationTracker
	{
		public string CurrentContextId { get; private set; }
		public float SessionStartTime { get; private set; }

		public void LogGameSessionStart(string contextId)
		{
			CurrentContextId = contextId;
			SessionStartTime = Time.realtimeSinceStartup;
			Debug.Log(string.Format("Game session started: {0}", contextId));
		}
	}
}
