/*
 * Holds the chosen map index in the static map field, which the map buttons set and other code
 * reads. Start caches the map objects and the light from FD_References, then loads map from the
 * "mapPref" pref. Update saves map back every frame and copies it into the static level field.
 */
using UnityEngine;

namespace FallingDanger
{
	[ScriptOrder(-99)]
	public class MapPasirinkimas : MonoBehaviour
	{
		GameObject swampMap;
		GameObject beachMap;
		GameObject heavenMap;
		GameObject winterMap;
		GameObject defaultM;
		GameObject desertMap;
		GameObject spaceMap;
		GameObject spookyMap;
		GameObject dLight;
		public static int map;
		public static int level;

		void Start()
		{
			swampMap = FD_References.Instance.SwampM;
			beachMap = FD_References.Instance.IslandM;
			heavenMap = FD_References.Instance.HeavenM;
			winterMap = FD_References.Instance.WinterM;
			defaultM = FD_References.Instance.DefaultM;
			desertMap = FD_References.Instance.DesertM;
			spaceMap = FD_References.Instance.SpaceM;
			spookyMap = FD_References.Instance.SpookyM;
			dLight = FD_References.Instance.Light;
			int mapPref = PlayerPrefs.GetInt("mapPref");
			map = mapPref;
		}

		void Update()
		{
			PlayerPrefs.SetInt("mapPref", map);
			level = map;
		}
	}
}
