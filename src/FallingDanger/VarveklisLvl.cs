/*
 * While enabled, spawns a copy of the varveklis prefab after 2 seconds and then every 10 seconds;
 * disabling cancels the repeat.
 */
using UnityEngine;

namespace FallingDanger
{
    public class VarveklisLvl : MonoBehaviour
    {
        public GameObject varveklis;

        private void OnEnable()
        {
            InvokeRepeating("SpawnVarveklis", 2.0f, 10.0f);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void SpawnVarveklis()
        {
            // Integer Range excludes 3, so x is -2, -1, 0, 1 or 2.
            float x = Random.Range(-2, 3);
            var var = Instantiate(varveklis, new Vector3(x, varveklis.transform.position.y, varveklis.transform.position.z), varveklis.transform.rotation);
            var.AddComponent<SelfDestruct>();
        }
    }
}
