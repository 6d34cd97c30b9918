/*
 * While enabled, spawns a copy of plane every 7 seconds and gives each copy SelfDestruct.
 * OnDisable stops the repeat.
 */
using UnityEngine;

namespace FallingDanger
{
	public class PlaneLvl : MonoBehaviour
	{
		public GameObject plane;

		void OnEnable ()
		{
			InvokeRepeating("SpawnPlane", 5, 7); //from the 5th second every 7 seconds
		}

		void OnDisable ()
		{
			CancelInvoke("SpawnPlane");
		}

		void SpawnPlane ()
		{
			// Integer Random.Range excludes its upper bound, so the column and the row are each
			// -1, 0 or 1.
			float randomColumn = Random.Range(-1, 2);
			float randomRow = Random.Range(-1, 2);

			var currentPlane = Instantiate(plane, new Vector3(randomColumn, plane.transform.position.y, randomRow), plane.transform.rotation) as GameObject;
			currentPlane.AddComponent<SelfDestruct>();
		}
	}
}
