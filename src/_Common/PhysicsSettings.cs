using UnityEngine;

namespace _Common
{
	/// <summary>
	/// The physics a game runs with.
	/// </summary>
	public class PhysicsSettings : ScriptableObject
	{
		public Vector2 gravity = new Vector2(0f, -9.81f);
		public float fixedTimestep = 0.02f;
	}
}
