/*
 * Provides a public Reload entry point and a coroutine that yields one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReloadDashboardUIOnRosterLoaded : MonoBehaviour {

    bool isReloadRunning = false;

    public void Reload() {
    }

    IEnumerator ReloadFunc() {
        yield return null;
    }
}
