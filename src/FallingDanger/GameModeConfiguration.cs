/*
 * Chooses the next level/stage pair for a run as a two-element key: a level index into mapRoots
 * and a stage index from 0 to 3. The first call seeds the key from fixed or random start indices.
 * Later calls derive it from curStageKey using the sequence flags, then store it back, so each
 * result depends on the previous call.
 */
using UnityEngine;


namespace FallingDanger
{
	[System.Serializable]
	public class GameModeConfiguration
	{
		public int firstLevelIndex = 0;
		public int firstStageIndex = 0;
		public bool startAtRandomLevel = true;
		public bool startAtRandomStage = true;

		public bool orderedLevelSequence = false;
		public bool randomLevelSequence = true;

		public bool orderedStageSequence = false;
		public bool randomStageSequence = true;

		/// <summary>
		/// Element 0 is the level and element 1 the stage; a new array replaces it on every call.
		/// </summary>
		public int[] curStageKey = new int[2];
		public bool firstItem = true;

		public FallingDangerWaveConfiguration waveConfig;
		public GameObject[] mapRoots;

	//method returns next stage key
		public int[] GetNextStageInSequence(){
			int[] nextStageKey = new int[2];
			if(firstItem) {
				if(startAtRandomLevel) {
					nextStageKey[0] = Random.Range(0,mapRoots.Length);
				} else {
					nextStageKey[0] = firstLevelIndex;
				}
				if(startAtRandomStage) {
					nextStageKey[1] = Random.Range(0,4);
				} else {
					nextStageKey[1] = firstStageIndex;
				}
				Debug.Log(string.Format("First stage is {0}/{1}",nextStageKey[0],nextStageKey[1]));
			} else {
				nextStageKey[0] = curStageKey[0];
				nextStageKey[1] = curStageKey[1];
				//2. calcualte next stage key
			//just check the stage sequence calculation
				if(randomStageSequence) {
					nextStageKey[1] = Random.Range(0,4);
				} else if(orderedStageSequence) {
					// Stage 3 wraps to 0, and that zero is what lets a level change when stages
					// are ordered.
					nextStageKey[1] = (curStageKey[1] + 1) % 4;
				}
			//now combine level and stage sequences
				if(randomLevelSequence) {
					if(orderedStageSequence) {
				//zero or random to start this level
						if(nextStageKey[1] == 0) {
							nextStageKey[0] = Random.Range(0,mapRoots.Length);
						}
					} else {
				//random level
						nextStageKey[0] = Random.Range(0,mapRoots.Length);
					}
				} else if(orderedLevelSequence) {
					if(orderedStageSequence) {
				//) just advance to next level
						if(nextStageKey[1] == 0) {
							// With cur 2/3 and both sequences ordered, the stage becomes 0 and the
							// level becomes (2+1) % mapRoots.Length, so 0 when there are three
							// roots.
							nextStageKey[0] = (curStageKey[0] + 1) % mapRoots.Length;
						}
					} else {
				//advance now
						nextStageKey[0] = (curStageKey[0] + 1) % mapRoots.Length;
					}
				}
			}
			firstItem = false;
			Debug.Log(string.Format("Cycle next: {0}/{1} -> {2}/{3}",curStageKey[0],curStageKey[1],nextStageKey[0],nextStageKey[1]));
			//3. save as cur
			curStageKey = nextStageKey;
			return nextStageKey;
		}

	}
}
