/*
 * Applies one map's look and physics while its object is active. OnEnable saves the current splash
 * particle colour, gravity, player move duration and jump animator speed, then applies this map's
 * values, and OnDisable restores those four. Start reads this map's saved done state and stage
 * from PlayerPrefs under keys built from mapName, and Update reapplies the floor and player shadow
 * colours every frame. ActivateStage and DeactivateStage switch the three stage objects by number.
 */
using UnityEngine;

namespace FallingDanger
{
		[ScriptOrder(10000)] // make sure that all other script Awake() methods will be executed before this script
		public class MapScript : MonoBehaviour
		{

				//Level stages data
				[HideInInspector]
				public int levelNr;
				[HideInInspector]
				public int levelScoreId;
				[HideInInspector]
				public int levelId; //index of current level - to backup players progress
				[HideInInspector]
				public int stageId; //index of current stage - to backup players progress
				[HideInInspector]
				public int lvltxt;

				public PhysicMaterial groundPhysicMaterial;
				public AudioClip fallingDangerHitGround;

				//Wave configuration
				public FallingDangerWaveConfiguration waveConfig;
				/// <summary>
				/// mapName is the prefix of all three PlayerPrefs keys below. Renaming a map's
				/// mapName leaves its earlier saved stage, progression and done state unread.
				/// </summary>
				public string mapName;

				//Other configurations
				public Color titleColor = new Color(1f, 0.95f, 0.15f);
				public Color fallingDangersShadowColor = new Color(1f, 0.95f, 0.15f);
				public Color fallingDangersParticleColor = new Color(1f, 0.95f, 0.15f);
				public Color characterShadowColor = new Color(1f, 0.95f, 0.15f);
				public Color boardFloorColor = new Color(1f, 0.95f, 0.15f);
				public Color waterColor = new Color(0.1f, 0.1f, 0.85f);

				//Particle color configuration
				private Material _splashParticlesMat;
				private ParticleSystem.MainModule _splashPartsMainMod;
				private Color _prevDropsColor;
				
				//Gravity
				public float gravity = -9.81f;
				private Vector3 _prevGrav;

				//Time to cross one column
				public float moveTime = 2.5f;
				private float _prevMoveTime;

				//Jump animation speed
				public float jumpAnimSpeed = 1f;
				private float _prevJumpAnimSpeed;

				//Waiting to destroy lava pieces
				public float fallingDangerKillDelay = 0.5f;

				// Whether or not level is using main light
				public bool usesMainLight = true;

				//Stage (the column of main platform advancing ahead) corresponding game objects
				public GameObject stage1;
				public GameObject stage2;
				public GameObject stage3;

				//Progress configuration
				private string levelStagePrefsKeyFormat = "{0}:StageState"; // example: leftbirdstore:StageState
				private string levelProgressionPrefsKeyFormat = "{0}:ProgressionState"; // example: leftbirdstore:ProgressionState

				//Done
				private string levelDonePrefsKeyFormat = "{0}:LevelDone";
				int levelDone;
				
				//Level reward
				public int levelCompleteRewardGold;

				private Material _floorMat;
				private Material _playerShadowMat;

				void OnEnable ()
				{
						// The splash material is a shared material. Its colour change shows on
						// every renderer that uses it until OnDisable restores the saved colour.
						Transform splashParticlesTransform = FD_References.Instance.Rock_3.transform.Find("Particle System");
						_splashPartsMainMod = splashParticlesTransform.GetComponent<ParticleSystem>().main;
						_splashParticlesMat = splashParticlesTransform.GetComponent<Renderer>().sharedMaterial;
						_prevDropsColor = _splashParticlesMat.color;
						_splashParticlesMat.color = fallingDangersParticleColor;
						_splashPartsMainMod.startColor = fallingDangersParticleColor;

						// Only the y component is replaced; the x and z of the global gravity are
						// kept. The old vector is saved for OnDisable.
						_prevGrav = Physics.gravity;
						Physics.gravity = new Vector3(Physics.gravity.x, gravity, Physics.gravity.z);

						FD_References.Instance.Vidinis.GetComponent<Collider>().material = groundPhysicMaterial;

						// The previous values are read before they are overwritten, so OnDisable
						// can restore them.
						_prevMoveTime = FD_References.Instance.Player.GetComponent<JudejimasMobile>().moveDuration;
						_prevJumpAnimSpeed = FD_References.Instance.Žaidėjas.GetComponent<Animator>().speed;

						FD_References.Instance.Player.GetComponent<JudejimasMobile>().moveDuration = moveTime;
						FD_References.Instance.Žaidėjas.GetComponent<Animator>().speed = jumpAnimSpeed;
				}

				void OnDisable ()
				{
						_splashParticlesMat.color = _prevDropsColor;
						_splashPartsMainMod.startColor = _prevDropsColor;

						Physics.gravity = _prevGrav;

						// These checks let OnDisable run during teardown, when the references
						// singleton or the player may already be gone.
						if (FD_References.Instance && FD_References.Instance.Player && FD_References.Instance.Player.GetComponent<JudejimasMobile>())
								FD_References.Instance.Player.GetComponent<JudejimasMobile>().moveDuration = _prevMoveTime;

						if (FD_References.Instance && FD_References.Instance.Žaidėjas && FD_References.Instance.Žaidėjas.GetComponent<Animator>())
								FD_References.Instance.Žaidėjas.GetComponent<Animator>().speed = _prevJumpAnimSpeed;
				}

				//Level events
				public void ActivateStage (int stage)
				{
						FD_References.Instance.Light.SetActive(usesMainLight);

						// Renderer.material gives this renderer its own material instance. These
						// instances are the ones Update recolours each frame.
						_floorMat = FD_References.Instance.Vidinis.GetComponent<Renderer>().material;
						_playerShadowMat = FD_References.Instance.Player.transform.Find("playerShadow").GetComponent<Renderer>().material;
						
						// Stages 1 to 3 each switch on one stage without switching off the others.
						// Stage 0 and any other number switch all three off.
						switch (stage)
						{
								case 0:
										DeactivateAllStages();
										break;
								case 1:
										stage1.SetActive(true);
										break;
								case 2:
										stage2.SetActive(true);
										break;
								case 3:
										stage3.SetActive(true);
										break;
								default:
										DeactivateAllStages();
										break;
						}
				}

				public void DeactivateStage (int stage)
				{
						// Any number other than 1 to 3, including 0, falls through to switching
						// every stage off.
						switch (stage)
						{
								case 1:
										stage1.SetActive(false);
										break;
								case 2:
										stage2.SetActive(false);
										break;
								case 3:
										stage3.SetActive(false);
										break;
								default:
										DeactivateAllStages();
										break;
						}
				}

				public void DeactivateAllStages ()
				{
						stage1.SetActive(false);
						stage2.SetActive(false);
						stage3.SetActive(false);
				}

				void Start ()
				{
						//Variables assignment
						_floorMat = FD_References.Instance.Vidinis.GetComponent<Renderer>().material;
						_playerShadowMat = FD_References.Instance.Player.transform.Find("playerShadow").GetComponent<Renderer>().material;

						// Done
						levelDone = PlayerPrefs.GetInt(LevelDonePrefsKey, 0);

						// Stage
						stageId = PlayerPrefs.GetInt(LevelStagePrefsKey, 0); //If there is no key - assign 0. Otherwise - return key

						// A missing key reads as 0, so a fresh map starts at stage 1. A stored 0
						// is also treated as 1.
						if (stageId == 0) stageId = 1;
						
						lvltxt = stageId;
				}

				void Update ()
				{
						// Read again every frame, so a progression value written elsewhere appears
						// here on the next frame. A missing key gives 0.
						levelNr = PlayerPrefs.GetInt(LevelProgressionPrefsKey);
						
						// The colours are reapplied every frame, so edits to these public fields
						// take effect during play.
						_floorMat.color = boardFloorColor;
						_playerShadowMat.color = characterShadowColor;
				}

				void SetGoldText ()
				{
						// Joining with an empty string turns the integer gold count into text for
						// both the in-game label and the end label.
						FD_References.Instance.goldText.text = string.Empty + GoldScript.gold;
						FD_References.Instance.goldTextEnd.text = string.Empty + GoldScript.gold;
				}

				private string LevelStagePrefsKey
				{
						get
						{
								return string.Format(levelStagePrefsKeyFormat, mapName);
						}
				}

				private string LevelProgressionPrefsKey
				{
						get
						{
								return string.Format(levelProgressionPrefsKeyFormat, mapName);
						}
				}

				/// <summary>
				/// Example: mapName desert gives desert:LevelDone. Start reads this key into
				/// levelDone, with 0 as the default.
				/// </summary>
				private string LevelDonePrefsKey
				{
						get
						{
								return string.Format(levelDonePrefsKeyFormat, mapName);
						}
				}
		}
}
