using UnityEngine;

namespace FallingDanger
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// The object's component of that type, added if it has none.
		/// </summary>
		public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			return component != null ? component : gameObject.AddComponent<T>();
		}
	}
}
