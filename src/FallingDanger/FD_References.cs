using UnityEngine;
using UnityEngine.UI;

namespace FallingDanger
{
	/// <summary>
	/// The play scene's objects, for the scripts to reach. Its Awake runs before every other script's.
	/// </summary>
	[ScriptOrder(-100)]
	public class FD_References : MonoBehaviour
	{
		public static FD_References Instance;

		public Text stageTitle, scoreText, gameModeText, goldText, goldTextEnd;

		// The player and the board
		public GameObject Player, Žaidėjas, Vidinis, Rock_3, Light, Point, Count, StageClearCountDown, LandAnim;

		// The level hazard spawners
		public GameObject Lvl3, Lvl4, Lvl6, Lvl7, Lvl10, Lvl14, Lvl18, Lvl23, Lvl24;

		// The hazards with animators
		public GameObject Blade, Blade1, Spike, Cannon, GatesM, Laser, Snowman, Sharky, Chicken;

		// The map roots
		public GameObject DefaultM, DesertM, WinterM, SwampM, IslandM, SpookyM, HeavenM, SpaceM;

		// The map buttons and their lock images
		public GameObject Default, Desert, Winter, Swamp, Island, Spooky, Heaven, Space, Desert100, Winter100, Swamp100, Island100, Spooky100, Heaven100, Space100;

		// The skin thumbnails, buttons and price images
		public GameObject defaults, beachs, rockers, spookys, angels, astronauts, DefaultB, BeachB, RockerB, SpookyB, AngelB, AstronautB, Beach50, Rocker50, Spooky50, Angel50, Astronaut50;

		// The menu panels
		public GameObject ADS, LevelNr, LvlD, LvlE, ResetI, Dead, Wardrobe;

		void Awake()
		{
			Instance = this;
		}
	}
}
