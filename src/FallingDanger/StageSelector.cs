using UnityEngine;

namespace FallingDanger
{
	/// <summary>
	/// Activates a stage: the level's map root (the current mode's mapRoots) and its stage objects,
	/// and makes the map's waves the current spawn settings.
	/// </summary>
	[ScriptOrder(-97)]
	public class StageSelector : MonoBehaviour
	{
		public static StageSelector Instance;

		/// <summary>
		/// The waves of the active stage: the map's own, or else the mode's.
		/// </summary>
		public static FallingDangerWaveConfiguration CurrentSpawnSettings;

		public MapScript CurrentMap;

		void Awake()
		{
			Instance = this;
		}

		public void ActivateStage(int level, int stage)
		{
			GameModeConfiguration mode = GameModeSelector._instance.currentProgression.gameModeSettings;
			for (int i = 0; i < mode.mapRoots.Length; i++)
			{
				if (i != level)
				{
					mode.mapRoots[i].SetActive(false);
				}
			}
			mode.mapRoots[level].SetActive(true);
			CurrentMap = mode.mapRoots[level].GetComponent<MapScript>();
			CurrentMap.ActivateStage(stage);
			CurrentSpawnSettings = CurrentMap.waveConfig != null ? CurrentMap.waveConfig : mode.waveConfig;
		}
	}
}
