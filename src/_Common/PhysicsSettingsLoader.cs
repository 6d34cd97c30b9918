using UnityEngine;

namespace _Common
{
	/// <summary>
	/// Applies physics and timescale settings to the engine.
	/// </summary>
	public static class PhysicsSettingsLoader
	{
		public static void LoadPhysicsContext(PhysicsSettings settings)
		{
			Physics2D.gravity = settings.gravity;
			Time.fixedDeltaTime = settings.fixedTimestep;
		}

		public static void LoadTimescale(TimescaleSettings settings)
		{
			Time.timeScale = settings.timeScale;
		}
	}
}
