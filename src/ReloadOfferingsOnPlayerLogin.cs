/*
 * Reloads through a coroutine that first waits, one frame at a time, until no other run holds the
 * isReloadRunning flag, and then sets and clears that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using _Common._Notifications;

public class ReloadOfferingsOnPlayerLogin : MonoBehaviour {
    bool isReloadRunning = false;

    public void Reload() {
        StartCoroutine(ReloadFunc());
    }

    IEnumerator ReloadFunc() {
        // A second Reload call made while one is running waits here.
        while (isReloadRunning) {
            yield return null;
        }
        isReloadRunning = true;

        isReloadRunning = false;

        yield return null;
    }
}
