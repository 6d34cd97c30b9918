/*
 * Describes one wave as an asset and runs it as a coroutine on a MonoBehaviour the caller
 * supplies. Run ignores calls while a wave is running, subscribes CancelWave to the player's death
 * event, resets the counters and fires waveBegan. RunProc waits delayStartSpawning, then up to
 * spawnCount times waits a random interval and instantiates a random prefab from a random spawner
 * configuration, firing the spawn events and hooking destroy notifications. Cancellation is polled
 * every frame, and waveEnded fires whether the wave finished or was cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UniRx;

namespace FallingDanger {
	[CreateAssetMenu(fileName = "WaveSpawnerControl", menuName = "FallingDanger/WaveSpawnerControl")]
	public class WaveSpawnerControl : ScriptableObject {

		public SpawnerConfiguration[] spawns;
		public int spawnCount;
		public float delayStartSpawning;
		public float spawnNextMinWait;
		public float spawnNextMaxWait;

		/// <summary>
		/// NonSerialized keeps this runtime state and the events out of the saved asset.
		/// </summary>
		[HideInInspector]
		[NonSerialized]
		public int waveNumber = 0;
		[HideInInspector]
		[NonSerialized]
		public GameObject target;

		[NonSerialized]
		private int spawnedCount;
		[NonSerialized]
		private bool running = false;
		[NonSerialized]
		private bool cancelled = false;
		[NonSerialized]
		private Coroutine runProc;

		[NonSerialized]
		public UnityEvent waveBegan = new UnityEvent ();
		[NonSerialized]
		public UnityEvent waveEnded = new UnityEvent ();
		[NonSerialized]
		public UnityEvent waveCancelled = new UnityEvent ();
		[NonSerialized]
		public UnityEvent waveSpawnedFirst = new UnityEvent ();
		[NonSerialized]
		public UnityEvent waveSpawnedOne = new UnityEvent ();
		[NonSerialized]
		public UnityEvent spawnDestroyed = new UnityEvent ();
		[NonSerialized]
		public UnityEvent waveSpawnedLast = new UnityEvent ();
		[NonSerialized]
		public UnityEvent lastSpawnDestroyed = new UnityEvent ();

		void OnEnable() {
		}

		void OnDisable() {
		}

		public void Run(MonoBehaviour runner) {
			if (running) {
				return;
			}
			Debug.Log (string.Format("running wave {0}", this.waveNumber));
			// Each Run registers CancelWave once: an earlier run's registration is removed first.
			JudejimasMobile mover = GameObject.FindObjectOfType<JudejimasMobile> ();
			mover.playerDied.RemoveListener (CancelWave);
			mover.playerDied.AddListener (CancelWave);
			running = true;
			spawnedCount = 0;
			cancelled = false;

			waveBegan.Invoke();
			runProc = runner.StartCoroutine (RunProc ());
		}

		IEnumerator RunProc() {
			float startDelayTimer = 0f;

			while(startDelayTimer < delayStartSpawning && !cancelled) {
				startDelayTimer += Time.deltaTime;
				yield return null;
			}
			// Pre-increment counts the object about to spawn: with spawnCount 3 the loop runs for
			// 1, 2 and 3 and stops when the count reaches 4.
			while(!cancelled && (++spawnedCount <= spawnCount))  {
				// Integer Random.Range excludes its maximum, so the index runs from 0 to Length -
				// 1.
				SpawnerConfiguration toSpawn = spawns[UnityEngine.Random.Range(0, spawns.Length)];
				float wait = UnityEngine.Random.Range(spawnNextMinWait, spawnNextMaxWait);
				Debug.Log (string.Format("wave {0} spawning object {1} of {2} in {3}s", waveNumber, spawnedCount, spawnCount, wait));
				float waitTimer = 0f;
				while(waitTimer < wait && !cancelled) {
					waitTimer += Time.deltaTime;
					yield return null;
				}
				if (cancelled) {
					break;
				}
				GameObject spawned = SpawnNext(toSpawn);
				// c copies the count so the closure logs this object's number rather than a later
				// value of the field.
				int c = spawnedCount;
				spawned.GetOrAddComponent<UniRx.Triggers.ObservableDestroyTrigger> ().OnDestroyAsObservable ().SampleFrame (5).Subscribe (_ => spawnDestroyed.Invoke());
				waveSpawnedOne.Invoke();
				if (spawnedCount == 1) {
					waveSpawnedFirst.Invoke ();
				}
				// The last object gets a second destroy subscription, which raises
				// lastSpawnDestroyed.
				if (spawnedCount >= spawnCount) {
					Debug.Log (string.Format("wave {0} spawned last object {1} of {2}", waveNumber, spawnedCount, spawnCount));
					c = spawnedCount;
					spawned.GetOrAddComponent<UniRx.Triggers.ObservableDestroyTrigger> ().OnDestroyAsObservable ().SampleFrame (5).Subscribe (_ => { Debug.Log(string.Format("last object {0} in wave {1} was destroyed.", c, waveNumber)); lastSpawnDestroyed.Invoke(); });
					waveSpawnedLast.Invoke ();
				}
			}

			waveEnded.Invoke();
			// running is cleared only after waveEnded, so a Run started from a waveEnded listener
			// returns without doing anything.
			running = false;
			Debug.Log (string.Format("wave {0} ended", waveNumber));
		}

		public void CancelWave(){
			// this is called from user callback onto judejimasMobile.playerDied
			if (running && !cancelled) {
				Debug.Log (string.Format ("wave {0} cancelled", waveNumber));
				// RunProc sees this flag at its next loop check, at most one frame later, and ends
				// the wave.
				cancelled = true;
				waveCancelled.Invoke ();
			}
		}

		GameObject SpawnNext(SpawnerConfiguration toSpawn) {
			if (toSpawn == null || target == null) {
				return null;
			}
			int x = 0;
			int y = 0;
			int z = 0;
			if (toSpawn.targeted) {
				Vector3 targetPos = target.transform.position;
				// Coordinates are whole numbers, with x and z clamped to -2 through 2. Integer
				// Random.Range excludes its maximum, so the default range (-1, 1) gives -1 or 0,
				// and a targeted spawn at target x = 1 gives 2 or 1. The default Y range (15, 15)
				// gives 15.
				x = (int)(Mathf.Clamp ((int)Mathf.Round(targetPos.x - UnityEngine.Random.Range ((int)toSpawn.spawnRangeX.x, (int)toSpawn.spawnRangeX.y)), -2.0f, 2.0f));
				y = (int)(UnityEngine.Random.Range((int)toSpawn.spawnRangeY.x, (int)toSpawn.spawnRangeY.y));
				z = (int)(Mathf.Clamp ((int)Mathf.Round(target.transform.position.z - UnityEngine.Random.Range ((int)toSpawn.spawnRangeZ.x, (int)toSpawn.spawnRangeZ.y)), -2.0f, 2.0f));
			} else {
				x = (int)(Mathf.Clamp (UnityEngine.Random.Range ((int)toSpawn.spawnRangeX.x, (int)toSpawn.spawnRangeX.y), -2.0f, 2.0f));
				y = (int)(UnityEngine.Random.Range((int)toSpawn.spawnRangeY.x, (int)toSpawn.spawnRangeY.y));
				z = (int)(Mathf.Clamp (UnityEngine.Random.Range ((int)toSpawn.spawnRangeZ.x, (int)toSpawn.spawnRangeZ.y), -2.0f, 2.0f));
			}
			return Instantiate (toSpawn.fallingDangerPrefabs [UnityEngine.Random.Range (0, toSpawn.fallingDangerPrefabs.Length)], 
				       	new Vector3 (x, y, z), Quaternion.identity);
		}
	}
}
