/*
 * Handles a map choice by showing mapCh at once and, 0.35 seconds later through a coroutine,
 * setting MapPasirinkimas.map to 2.
 */
using System.Collections;
using UnityEngine;

namespace FallingDanger
{
    public class Desert : MonoBehaviour
    {
        public GameObject mapCh;

        public void DesertM()
        {

            StartCoroutine(MyCoroutine());
            mapCh.SetActive(true);
        }

        IEnumerator MyCoroutine()
        {
            yield return new WaitForSeconds(.35f);
            MapPasirinkimas.map = 2;
        }
    }
}
