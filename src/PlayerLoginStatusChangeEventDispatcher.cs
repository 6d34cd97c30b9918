/*
 * Declares a component with Awake and a private login dispatch method.
 */
using UnityEngine;

using _Common;

public class PlayerLoginStatusChangeEventDispatcher : MonoBehaviour {

	void Awake () {
	}

	void DispatchPlayerLoginEvent(){
	}
}
