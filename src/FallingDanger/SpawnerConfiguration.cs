/*
 * Asset settings for one spawner: the prefabs to pick from, whether to aim at the target, and
 * per-axis spawn ranges whose integer parts WaveSpawnerControl.SpawnNext uses as random bounds.
 */
using UnityEngine;

namespace FallingDanger {
	[CreateAssetMenu(fileName = "SpawnerConfiguration", menuName = "FallingDanger/SpawnerConfiguration")]
	public class SpawnerConfiguration : ScriptableObject {
		public GameObject[] fallingDangerPrefabs;
		public bool targeted = false;
		public float spawnMinDelay = 0.5f;
		public float spawnMaxDelay = 0.5f;
		public Vector2 spawnRangeX = new Vector2 (-1, 1);
		public Vector2 spawnRangeY = new Vector2 (15, 15);
		public Vector2 spawnRangeZ = new Vector2 (-1, 1);
	}
}
