using UnityEngine;

namespace _Common
{
	/// <summary>
	/// The speed of time a game runs with.
	/// </summary>
	public class TimescaleSettings : ScriptableObject
	{
		public float timeScale = 1f;
	}
}
