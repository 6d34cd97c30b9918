/*
 * Holds a public static event name used for network status changes.
 */
using UnityEngine;

using _Common;
public class NetworkStatusChangeEventDispatcher : MonoBehaviour {

	public static string networkStatusChangeEvent = "onNetworkStatusChanged";
	// Use this for initialization
	void Start () {
	}

	void DispatchNetworkStatusEvent(InternetReachabilityVerifier.Status status){
	}
	
}
