/*
 * At scene start, applies physics and timescale settings. In Awake, any setting left unassigned in
 * the inspector is loaded from the Resources assets named PhysicsSettings and TimescaleSettings.
 */
using UnityEngine;

using _Common;

public class LoadDefaultSettings : MonoBehaviour
{

	public PhysicsSettings physics;
	public TimescaleSettings timescale;

	// Use this for initialization
	void Awake ()
	{
		if (physics == null)
			physics = Resources.Load("PhysicsSettings") as _Common.PhysicsSettings;
		if (timescale == null)
			timescale = Resources.Load("TimescaleSettings") as _Common.TimescaleSettings;
	}
	
	void Start ()
	{
		PhysicsSettingsLoader.LoadPhysicsContext(physics);
		PhysicsSettingsLoader.LoadTimescale(timescale);
	}
}
