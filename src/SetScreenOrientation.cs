using UnityEngine;

/// <summary>
/// The orientation is applied once, at Start.
/// </summary>
public class SetScreenOrientation : MonoBehaviour {

	public ScreenOrientation orientation;
	// Use this for initialization
	void Start () {
		Screen.orientation = orientation;
	}
	
}
