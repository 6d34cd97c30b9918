/*
 * Drops traps from six timers that start 4 seconds apart, and each timer then repeats every 15
 * seconds. Each spawner draws from its own region of the grid and gives its copy SelfDestruct. The
 * timers find their methods by name, so renaming a spawn method breaks its timer.
 */
using UnityEngine;

namespace FallingDanger
{
	public class Trap : MonoBehaviour
	{
		public GameObject trap;

		void Start ()
		{
			InvokeRepeating("SpawnTrap1", 2, 15); //from the 2nd second every 15 seconds
			InvokeRepeating("SpawnTrap2", 6, 15); //from the 6th second every 15 seconds
			InvokeRepeating("SpawnTrap3", 10, 15); //from the 10th second every 15 seconds
			InvokeRepeating("SpawnTrap4", 14, 15); //from the 14th second every 15 seconds
			InvokeRepeating("SpawnTrap5", 18, 15); //from the 18th second every 15 seconds
			InvokeRepeating("SpawnTrap6", 22, 15); //from the 22th second every 15 seconds
		}

		void SpawnTrap1 ()
		{
			// Integer ranges exclude the upper bound, so the column is -2 or -1 and the row is -2
			// or -1.
			float randomColumn = Random.Range(-2, 0);
			var randomRow = Random.Range(-2, 0);

			var currentTrap = Instantiate(trap, new Vector3(randomColumn, trap.transform.position.y, randomRow), trap.transform.rotation) as GameObject;
			currentTrap.AddComponent<SelfDestruct>();

		}

		void SpawnTrap2 ()
		{
			// Column 1 or 2, row -2 or -1.
			float randomColumn = Random.Range(1, 3);
			var randomRow = Random.Range(-2, 0);

			var currentTrap = Instantiate(trap, new Vector3(randomColumn, trap.transform.position.y, randomRow), trap.transform.rotation) as GameObject;
			currentTrap.AddComponent<SelfDestruct>();

		}

		void SpawnTrap3 ()
		{
			// Column -2 to 0, row 1 or 2.
			float randomColumn = Random.Range(-2, 1);
			var randomRow = Random.Range(1, 3);

			var currentTrap = Instantiate(trap, new Vector3(randomColumn, trap.transform.position.y, randomRow), trap.transform.rotation) as GameObject;
			currentTrap.AddComponent<SelfDestruct>();

		}

		void SpawnTrap4 ()
		{
			// Column 1 or 2, row 1 or 2.
			float randomColumn = Random.Range(1, 3);
			var randomRow = Random.Range(1, 3);

			var currentTrap = Instantiate(trap, new Vector3(randomColumn, trap.transform.position.y, randomRow), trap.transform.rotation) as GameObject;
			currentTrap.AddComponent<SelfDestruct>();

		}

		void SpawnTrap5 ()
		{
			// Any column from -2 to 2. Random.Range(0, 1) always returns row 0.
			float randomColumn = Random.Range(-2, 3);
			var randomRow = Random.Range(0, 1);

			var currentTrap = Instantiate(trap, new Vector3(randomColumn, trap.transform.position.y, randomRow), trap.transform.rotation) as GameObject;
			currentTrap.AddComponent<SelfDestruct>();

		}

		void SpawnTrap6 ()
		{
			// The column is always 0, and the row is -2 or -1.
			float randomColumn = Random.Range(0, 1);
			var randomRow = Random.Range(-2, 0);

			var currentTrap = Instantiate(trap, new Vector3(randomColumn, trap.transform.position.y, randomRow), trap.transform.rotation) as GameObject;
			currentTrap.AddComponent<SelfDestruct>();
		}
	}
}
