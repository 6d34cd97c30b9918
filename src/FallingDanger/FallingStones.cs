using UnityEngine;
using UnityEngine.Events;

namespace FallingDanger
{
	/// <summary>
	/// Runs the current stage's waves of falling dangers one after the other at the player, counts
	/// them, and tells when the stage's waves are done. It is enabled on the player's first move and
	/// stops when a wave is cancelled (the player died).
	/// </summary>
	[ScriptOrder(-98)]
	public class FallingStones : MonoBehaviour
	{
		public static FallingStones Instance;

		/// <summary>
		/// The waves started in this run.
		/// </summary>
		public static int WaveCount;

		public UnityEvent allWavesEnded = new UnityEvent();

		private int waveIndex;
		private WaveSpawnerControl current;
		private bool stopped;

		void Awake()
		{
			Instance = this;
			WaveCount = 0;
		}

		void OnEnable()
		{
			GameModeProgression.onStageSwitchTrigger.AddListener(InitSpawners);
		}

		void OnDisable()
		{
			GameModeProgression.onStageSwitchTrigger.RemoveListener(InitSpawners);
		}

		/// <summary>
		/// Starts the current stage's waves from the first.
		/// </summary>
		public void InitSpawners()
		{
			if (stopped)
			{
				return;
			}
			waveIndex = 0;
			RunNextWave();
		}

		private void RunNextWave()
		{
			WaveSpawnerControl[] waves = StageSelector.CurrentSpawnSettings.waves;
			if (waveIndex >= waves.Length)
			{
				allWavesEnded.Invoke();
				return;
			}
			current = waves[waveIndex++];
			WaveCount++;
			current.target = FD_References.Instance.Player;
			current.waveNumber = WaveCount;
			current.waveEnded.AddListener(WaveEnded);
			current.waveCancelled.AddListener(WaveCancelled);
			current.Run(this);
		}

		private void WaveEnded()
		{
			current.waveEnded.RemoveListener(WaveEnded);
			current.waveCancelled.RemoveListener(WaveCancelled);
			if (!stopped)
			{
				RunNextWave();
			}
		}

		private void WaveCancelled()
		{
			stopped = true;
		}
	}
}
