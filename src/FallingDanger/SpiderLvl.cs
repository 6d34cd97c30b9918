/*
 * Spawns spiders from two repeating timers while enabled and gives each copy SelfDestruct.
 */
using UnityEngine;

namespace FallingDanger
{
    public class SpiderLvl : MonoBehaviour
    {
        public GameObject spider;
		
        void OnEnable()
        {
            InvokeRepeating("SpawnSpider1", 5, 17); //from the 5th second every 17 seconds
            InvokeRepeating("SpawnSpider2", 11, 17); //from the 11th second every 17 seconds
        }

        void OnDisable()
        {
            // With no argument, CancelInvoke stops every invoke on this behaviour. Both spawn
            // series end, including when Spider destroys this component.
            CancelInvoke();
        }

        void SpawnSpider1()
        {
			// Columns run from -2 to 2. Rows are -2 or -1 here and 1 or 2 in SpawnSpider2, so row
			// 0 never gets a spider.
			float randomColumn = Random.Range(-2, 3);
            float randomRow = Random.Range(-2, 0);
						
            var currentSpider = Instantiate(spider, new Vector3(randomColumn, spider.transform.position.y, randomRow), spider.transform.rotation) as GameObject;
            currentSpider.AddComponent<SelfDestruct>();
        }
        void SpawnSpider2()
        {
			float randomColumn = Random.Range(-2, 3);
            float randomRow = Random.Range(1, 3);
						
            var currentSpider = Instantiate(spider, new Vector3(randomColumn, spider.transform.position.y, randomRow), spider.transform.rotation) as GameObject;
            currentSpider.AddComponent<SelfDestruct>();
        }
    }
}
