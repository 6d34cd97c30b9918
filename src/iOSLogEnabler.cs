/*
 * Unity component with one public inspector flag, enableIOSLogPiping, which is true by default.
 */
using UnityEngine;

public class iOSLogEnabler : MonoBehaviour {

	public bool enableIOSLogPiping = true;
}
