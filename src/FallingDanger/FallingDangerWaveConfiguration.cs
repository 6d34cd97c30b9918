using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// The waves of falling dangers of a stage, run one after the other, and the wait after the
	/// last one before the next stage.
	/// </summary>
	[CreateAssetMenu(fileName = "FallingDangerWaveConfiguration", menuName = "FallingDanger/FallingDangerWaveConfiguration")]
	public class FallingDangerWaveConfiguration : ScriptableObject
	{
		public WaveSpawnerControl[] waves;
		public float waitSecondsAfterStageComplete = 3f;
	}
}
