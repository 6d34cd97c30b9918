// The play scene of src/FallingDanger: the 5x5 board with its floor and edge triggers, the player
// (its skins, its shadow), the scene references (FD_References), the eight map roots with their
// stages and level hazards, the game modes with their stage sequences and waves of falling rocks,
// the score, ad and gold keepers, and the texts. Configurations and prefabs are plain data here;
// art is blank.
using FallingDanger;
using PigeonCoopToolkit.AllTheTags;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the FallingDanger play scene on request. BuildPlay first creates an FD_References
    /// component and fills its fields as it makes the board, the player, the canvas texts, eight
    /// map roots with three stages each, the hazard spawners and prefabs, the two game modes and
    /// the score keeper. It then hands the references to BuildMenus for the death menu, wardrobe
    /// and level prompt. Configurations are ScriptableObject instances and prefabs come from
    /// Build.Prefab. Many reference fields and button handlers in the menus are looked up by name
    /// through reflection, so those names must match the game's types exactly.
    /// </summary>
    public static class FallingDangerScenes
    {
        public const string Play = "FallingDanger";

        public static void Register()
        {
            Engine.RegisterScene(Play, BuildPlay);
        }

        /// <summary>
        /// Build.Object first puts the object at local (0,0,0) under parent. Setting position
        /// afterwards makes the given position a world position, wherever the parent is. The box is
        /// a trigger unless trigger is false, as it is for the floor and the player.
        /// </summary>
        static GameObject Cube(string name, Vector3 position, Vector3 size, Transform parent = null, bool trigger = true)
        {
            var g = Build.Object(name, 0, 0, parent);
            g.transform.position = position;
            var box = g.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return g;
        }

        static Text Label(string name, Transform parent) { return Build.Label(name, parent); }

        /// <summary>A rock of the waves: it kills the player it touches and bursts on the floor.</summary>
        static GameObject RockPrefab()
        {
            // Each call builds a separate rock prefab. One goes to the Lvl7 spawner and another is
            // shared by every wave, so changing one leaves the other as it is.
            var rock = Build.Prefab("Rock");
            rock.AddComponent<AudioSource>().enabled = false;
            var body = rock.AddComponent<Rigidbody>();
            // The radius 0.4 sphere becomes a trigger, so it reports overlaps instead of pushing
            // other bodies.
            rock.AddComponent<SphereCollider>().radius = 0.4f;
            rock.GetComponent<SphereCollider>().isTrigger = true;
            // The Asteroid is wired to the rock's own parts: rgb is its body and target is the
            // rock itself.
            var asteroid = rock.AddComponent<Asteroid>();
            asteroid.rgb = body;
            asteroid.target = rock;
            asteroid.asteroid = rock.AddComponent<MeshRenderer>();
            // The shadow child stays active, while the particles and the Fire child start inactive
            // and Fire's audio starts disabled.
            asteroid.plane = Build.Object("shadow", 0, 0, rock.transform);
            asteroid.particles = Build.Object("particles", 0, 0, rock.transform);
            asteroid.particles.SetActive(false);
            asteroid.fire = Build.Object("Fire", 0, 0, rock.transform);
            asteroid.fire.AddComponent<AudioSource>().enabled = false;
            asteroid.fire.SetActive(false);
            return rock;
        }

        /// <summary>
        /// Builds a two-level asset. A SpawnerConfiguration whose only prefab is rock and which
        /// carries the x and z ranges and the targeted flag sits inside a WaveSpawnerControl that
        /// holds the count, the start delay and the min and max waits between spawns.
        /// </summary>
        static WaveSpawnerControl Wave(GameObject rock, bool targeted, Vector2 x, Vector2 z, int count, float delay, float minWait, float maxWait)
        {
            var spawn = ScriptableObject.CreateInstance<SpawnerConfiguration>();
            spawn.fallingDangerPrefabs = new[] { rock };
            spawn.targeted = targeted;
            spawn.spawnRangeX = x;
            spawn.spawnRangeZ = z;
            var wave = ScriptableObject.CreateInstance<WaveSpawnerControl>();
            wave.spawns = new[] { spawn };
            wave.spawnCount = count;
            wave.delayStartSpawning = delay;
            wave.spawnNextMinWait = minWait;
            wave.spawnNextMaxWait = maxWait;
            return wave;
        }

        /// <summary>
        /// Keeps the waves in the given order and fixes a 3-second wait after each completed stage.
        /// </summary>
        static FallingDangerWaveConfiguration Waves(params WaveSpawnerControl[] waves)
        {
            var config = ScriptableObject.CreateInstance<FallingDangerWaveConfiguration>();
            config.waves = waves;
            config.waitSecondsAfterStageComplete = 3f;
            return config;
        }

        /// <summary>
        /// The Animator starts disabled. Callers that need it fetch it again with GetComponent, as
        /// the Buttons object does.
        /// </summary>
        static GameObject Animated(string name, Transform parent)
        {
            var g = Build.Object(name, 0, 0, parent);
            g.AddComponent<Animator>().enabled = false;
            return g;
        }

        /// <summary>A level hazard's spawner, off until the first move.</summary>
        static T Spawner<T>(string name, Transform parent) where T : Behaviour
        {
            var spawner = Build.Object(name, 0, 0, parent).AddComponent<T>();
            spawner.enabled = false;
            return spawner;
        }

        /// <summary>A hazard that falls onto the floor: its body, trigger, shadow and burst particles.</summary>
        static GameObject Falling(GameObject g, out Rigidbody body, out GameObject shadow, out GameObject particles)
        {
            body = g.AddComponent<Rigidbody>();
            g.AddComponent<BoxCollider>().isTrigger = true;
            shadow = Build.Object("plane", 0, 0, g.transform);
            particles = Build.Object("particles", 0, 0, g.transform);
            particles.SetActive(false);
            return g;
        }

        /// <summary>
        /// Sets the prefab's height and adds each component type with default values. For example,
        /// Prefab("ball", 0.5f, typeof(BoxCollider), typeof(BallDestroy)) gives a ball at (0, 0.5,
        /// 0), and the caller then makes its collider a trigger.
        /// </summary>
        static GameObject Prefab(string name, float y, params System.Type[] components)
        {
            var prefab = Build.Prefab(name);
            prefab.transform.position = new Vector3(0, y, 0);
            foreach (var c in components) prefab.AddComponent(c);
            return prefab;
        }

        static void BuildPlay()
        {
            // References comes first because almost every later step stores an object in one of
            // its fields. BuildMenus also reads fields set here, such as Dead, Wardrobe, LvlE,
            // LvlD, ResetI and the gold texts.
            var references = Build.Object("References").AddComponent<FD_References>();
            Build.MainCamera(6f).gameObject.AddComponent<PerlinShake>();
            Build.Object("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();

            // The board: its floor, the splash particles, the light, the edge triggers.
            var board = Build.Object("Board").transform;
            // The floor is a solid 5 by 5 box, 0.2 thick and centred at y -0.1, so its top face
            // lies at y 0. It carries two tags.
            references.Vidinis = Build.Tagged(Cube("Vidinis", new Vector3(0, -0.1f, 0), new Vector3(5, 0.2f, 5), board, false), "Grindys", "AsteroidGrindys");
            references.Vidinis.AddComponent<MeshRenderer>();
            references.Rock_3 = Build.Object("Rock_3", 0, 0, board);
            var splash = Build.Object("Particle System", 0, 0, references.Rock_3.transform);
            splash.AddComponent<ParticleSystem>();
            splash.AddComponent<MeshRenderer>();
            references.Light = Build.Object("Light", 0, 0, board);
            // The edge triggers lie just outside the floor, whose edges are at ±2.5. Lcol is
            // centred at z 2.75 and is 0.9 deep, so it covers z 2.3 to 3.2. Rcol mirrors it on
            // negative z, and Dcol and Ucol do the same along x.
            Build.Tagged(Cube("Lcol", new Vector3(0, 0.5f, 2.75f), new Vector3(5, 1, 0.9f), board), "Lcol");
            Build.Tagged(Cube("Rcol", new Vector3(0, 0.5f, -2.75f), new Vector3(5, 1, 0.9f), board), "Rcol");
            Build.Tagged(Cube("Dcol", new Vector3(2.75f, 0.5f, 0), new Vector3(0.9f, 1, 5), board), "Dcol");
            Build.Tagged(Cube("Ucol", new Vector3(-2.75f, 0.5f, 0), new Vector3(0.9f, 1, 5), board), "Ucol");

            // The player, its character with the skins, its shadow.
            var player = Build.Tagged(Cube("Player", new Vector3(0, 0.5f, 0), new Vector3(0.8f, 0.8f, 0.8f), null, false), "Žaidėjas");
            // The 0.8 player cube is centred at y 0.5, so its bottom sits 0.1 above the floor top.
            // A kinematic body is not moved by forces. PlayerUp starts disabled.
            player.AddComponent<Rigidbody>().isKinematic = true;
            // This AudioSource is the one AnimatorControl later takes as its jumpSource.
            player.AddComponent<AudioSource>();
            player.AddComponent<PlayerUp>().enabled = false;
            // A local y of -0.45 puts the shadow at world y 0.05, just above the floor's top face.
            Build.Object("playerShadow", 0, -0.45f, player.transform).AddComponent<MeshRenderer>();
            references.Player = player;
            var character = Build.Object("Žaidėjas", 0, 0, player.transform);
            character.AddComponent<Animator>();
            // The six skin children end in "ss". The wardrobe's thumbnails use the same stems
            // ending in a single "s".
            foreach (var skin in new[] { "defaultss", "beachss", "rockerss", "spookyss", "angelss", "astronautss" }) Build.Object(skin, 0, 0, character.transform);
            references.Žaidėjas = character;

            // The texts and the intro, countdown, ad and menu objects.
            var canvas = Build.Object("Canvas").transform;
            references.stageTitle = Label("stageTitle", canvas);
            references.stageTitle.gameObject.AddComponent<Button>();
            references.scoreText = Label("scoreText", canvas);
            references.scoreText.gameObject.AddComponent<Animator>();
            references.gameModeText = Label("gameModeText", canvas);
            references.goldText = Label("goldText", canvas);
            references.goldTextEnd = Label("goldTextEnd", canvas);
            references.Point = Build.Object("Point", 0, 0, canvas);
            // Count gets a disabled Animator, and the countdown text below starts inactive.
            references.Count = Animated("Count", canvas);
            references.StageClearCountDown = Label("StageClearCountDown", canvas).gameObject;
            references.StageClearCountDown.SetActive(false);
            references.ADS = Build.Object("ADS", 0, 0, canvas);
            references.LevelNr = Build.Object("LevelNr", 0, 0, canvas);
            references.ResetI = Build.Object("ResetI", 0, 0, canvas);
            references.Dead = Build.Object("Dead", 0, 0, canvas);
            references.Wardrobe = Build.Object("Wardrobe", 0, 0, canvas);
            references.LvlD = Build.Object("LvlD", 0, 0, canvas);
            references.LvlE = Build.Object("LvlE", 0, 0, canvas);
            // The end-of-run score text lives under Dead, next to the death menu, and Score
            // receives it as scoreTextEnd.
            var scoreEnd = Label("scoreTextEnd", references.Dead.transform);
            // The Buttons animator is kept for the player's mover, which gets it as buttons.
            var buttons = Animated("Buttons", canvas).GetComponent<Animator>();

            // The maps, their stages and the level hazards on them.
            var maps = Build.Object("Maps").transform;
            // The order of these names fixes the indices used below: roots[i] goes to the matching
            // references field, and Stage(map, …) counts 0 Default, 1 Desert, 2 Winter, 3 Swamp, 4
            // Island, 5 Spooky, 6 Heaven, 7 Space.
            var names = new[] { "Default", "Desert", "Winter", "Swamp", "Island", "Spooky", "Heaven", "Space" };
            var roots = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var root = Build.Object(names[i] + "M", 0, 0, maps);
                // Every map root gets a muted AudioSource.
                root.AddComponent<AudioSource>().mute = true;
                var map = root.AddComponent<MapScript>();
                map.mapName = names[i].ToLowerInvariant();
                // Settings grow with the index. For i = 2 (Winter): gravity -11.81, moveTime 2.3,
                // jumpAnimSpeed 1.2, floor colour (0.2, 0.5, 0.5), particle colour (1, 0.2, 0.2),
                // bounciness 0.1 and mapName "winter". For i = 7 (Space): gravity -16.81, moveTime
                // 1.8 and bounciness 0.35.
                map.gravity = -9.81f - i;
                map.moveTime = 2.5f - 0.1f * i;
                map.jumpAnimSpeed = 1f + 0.1f * i;
                map.boardFloorColor = new Color(0.1f * i, 0.5f, 0.5f);
                map.fallingDangersParticleColor = new Color(1f, 0.1f * i, 0.2f);
                map.groundPhysicMaterial = new PhysicMaterial { name = names[i] + " ground", bounciness = 0.05f * i };
                map.stage1 = Build.Object("stage1", 0, 0, root.transform);
                map.stage2 = Build.Object("stage2", 0, 0, root.transform);
                map.stage3 = Build.Object("stage3", 0, 0, root.transform);
                // All three stages and the map root itself start inactive.
                foreach (var stage in new[] { map.stage1, map.stage2, map.stage3 }) stage.SetActive(false);
                root.SetActive(false);
                roots[i] = root;
            }
            references.DefaultM = roots[0]; references.DesertM = roots[1]; references.WinterM = roots[2]; references.SwampM = roots[3];
            references.IslandM = roots[4]; references.SpookyM = roots[5]; references.HeavenM = roots[6]; references.SpaceM = roots[7];
            // Finds a stage by child name; for example, Stage(2, 1) is WinterM/stage1.
            // Transform.Find also finds inactive children, so the lookup works although every root
            // and stage is off. It must run after the loop has filled roots.
            Transform Stage(int map, int stage) { return roots[map].transform.Find("stage" + stage); }

            // Lvl3 goes on Desert's first stage, and its lighting prefab at height 1 gets a
            // trigger box.
            references.Lvl3 = Spawner<Lighting>("Lvl3", Stage(1, 1)).gameObject;
            references.Lvl3.GetComponent<Lighting>().lighting = Prefab("lighting", 1f, typeof(BoxCollider), typeof(LightingDestroy));
            references.Lvl3.GetComponent<Lighting>().lighting.GetComponent<BoxCollider>().isTrigger = true;
            // Lvl6 goes on Winter's first stage, with a trigger-boxed ball at height 0.5.
            references.Lvl6 = Spawner<Ball>("Lvl6", Stage(2, 1)).gameObject;
            references.Lvl6.GetComponent<Ball>().ball = Prefab("ball", 0.5f, typeof(BoxCollider), typeof(BallDestroy));
            references.Lvl6.GetComponent<Ball>().ball.GetComponent<BoxCollider>().isTrigger = true;
            // Lvl7 goes on Space's first stage and gets its own rock, separate from the one the
            // waves share.
            references.Lvl7 = Spawner<Asteroidlvl>("Lvl7", Stage(7, 1)).gameObject;
            references.Lvl7.GetComponent<Asteroidlvl>().asteroid = RockPrefab();
            // The icicle has two levels. The varveklis prefab at height 12 holds a disabled
            // Animator. Its child "icicle" carries the falling body, trigger, shadow, particles
            // and Varveklis, whose varv points back to the prefab root. The spawner on Winter's
            // second stage gets that root.
            references.Lvl10 = Spawner<VarveklisLvl>("Lvl10", Stage(2, 2)).gameObject;
            var icicle = Prefab("varveklis", 12f, typeof(Animator));
            icicle.GetComponent<Animator>().enabled = false;
            var varveklis = Falling(Build.Object("icicle", 0, 0, icicle.transform), out var icicleBody, out var icicleShadow, out var icicleBurst).AddComponent<Varveklis>();
            varveklis.gameObject.AddComponent<AudioSource>().enabled = false;
            varveklis.rigb = icicleBody; varveklis.plane = icicleShadow; varveklis.particles = icicleBurst;
            varveklis.coll = varveklis.GetComponent<BoxCollider>(); varveklis.varv = icicle;
            references.Lvl10.GetComponent<VarveklisLvl>().varveklis = icicle;
            references.Lvl18 = Spawner<BombaLvl>("Lvl18", Stage(1, 2)).gameObject;
            // The bomb keeps everything on one object. Falling is applied to the prefab itself,
            // and bomba is that prefab's own Animator, disabled. Lvl18 sits on Desert's second
            // stage.
            var bombPrefab = Falling(Prefab("bomb", 12f, typeof(Animator)), out var bombBody, out var bombShadow, out var bombBurst);
            var bomb = bombPrefab.AddComponent<FallingDanger.Bomb>();
            bomb.rigb = bombBody; bomb.plane = bombShadow; bomb.particles = bombBurst; bomb.bomba = bombPrefab.GetComponent<Animator>(); bomb.bombz = bombPrefab;
            bomb.bomba.enabled = false;
            references.Lvl18.GetComponent<BombaLvl>().bomb = bombPrefab;
            // Lvl14 and Lvl4 go on Heaven's first and second stages, and Lvl23 and Lvl24 on
            // Spooky's. Their prefabs are bare objects at the given heights.
            references.Lvl14 = Spawner<CouldLvl>("Lvl14", Stage(6, 1)).gameObject;
            references.Lvl14.GetComponent<CouldLvl>().cloud = Prefab("cloud", 3f);
            references.Lvl4 = Spawner<PlaneLvl>("Lvl4", Stage(6, 2)).gameObject;
            references.Lvl4.GetComponent<PlaneLvl>().plane = Prefab("plane", 6f);
            references.Lvl23 = Spawner<HandsLvl>("Lvl23", Stage(5, 1)).gameObject;
            references.Lvl23.GetComponent<HandsLvl>().trap = Prefab("hands", 0.5f);
            references.Lvl24 = Spawner<SpiderLvl>("Lvl24", Stage(5, 2)).gameObject;
            references.Lvl24.GetComponent<SpiderLvl>().spider = Prefab("spider", 8f);
            // Blade and Blade1 both go on Swamp's first stage, and Spike on Island's first stage
            // with a trigger box.
            references.Blade = Animated("Blade", Stage(3, 1));
            references.Blade1 = Animated("Blade1", Stage(3, 1));
            references.Spike = Animated("Spike", Stage(4, 1));
            references.Spike.AddComponent<BoxCollider>().isTrigger = true;
            references.Spike.AddComponent<Spike>();
            references.Cannon = Animated("Cannon", Stage(4, 2));
            references.GatesM = Animated("GatesM", Stage(0, 2));
            references.Laser = Animated("Laser", Stage(7, 2));
            references.Snowman = Animated("Snowman", Stage(2, 3));
            references.Sharky = Animated("Sharky", Stage(4, 3));
            references.Chicken = Animated("Chicken", Stage(0, 3));
            // LandAnim starts inactive on Swamp's second stage.
            references.LandAnim = Build.Object("LandAnim", 0, 0, Stage(3, 2));
            references.LandAnim.SetActive(false);
            // The UFO sits at local (0, 2, 0) on Space's third stage with a _startPos of (-2, 2,
            // -2) and starts inactive. The mover receives it below.
            var ufo = Build.Object("UFO", 0, 2, Stage(7, 3));
            ufo.AddComponent<UFO>()._startPos = new Vector3(-2, 2, -2);
            ufo.SetActive(false);
            // This lowercase "chicken" is a second object on Default's third stage, apart from the
            // animated Chicken. It starts inactive and goes to the mover.
            var chicken = Build.Object("chicken", 0, 0.5f, Stage(0, 3));
            chicken.SetActive(false);

            // The run: the waves, the stage selector, the modes and their sequences.
            var rock = RockPrefab();
            // Each wave is its own asset: rocks at the far corner, or rocks at the player.
            System.Func<WaveSpawnerControl> corner = () => Wave(rock, false, new Vector2(2, 3), new Vector2(2, 3), 2, 0.5f, 0.5f, 0.5f);
            // Each call makes a new asset. Corner waves drop 2 rocks with x and z in 2..3 after
            // 0.5 s, 0.5 s apart. Targeted waves drop 3 rocks with zero ranges after 1 s, 1 to 2 s
            // apart.
            System.Func<WaveSpawnerControl> targeted = () => Wave(rock, true, Vector2.zero, Vector2.zero, 3, 1f, 1f, 2f);
            var run = Build.Object("Run");
            // FallingStones starts disabled.
            run.AddComponent<FallingStones>().enabled = false;
            run.AddComponent<StageSelector>();
            var modes = Build.Object("GameModes");
            // Both modes are GameModeProgression components on the one GameModes object. Both
            // start disabled, and the selector reaches them through casual and challenge.
            var selector = modes.AddComponent<GameModeSelector>();
            selector.casual = modes.AddComponent<GameModeProgression>();
            selector.casual.modeName = "casual";
            selector.casual.enabled = false;
            // Casual plays levels and stages in order, and both of its waves are corner waves.
            selector.casual.gameModeSettings = new GameModeConfiguration
            {
                startAtRandomLevel = false, startAtRandomStage = false, randomLevelSequence = false, randomStageSequence = false,
                orderedLevelSequence = true, orderedStageSequence = true, mapRoots = roots, waveConfig = Waves(corner(), corner())
            };
            selector.challenge = modes.AddComponent<GameModeProgression>();
            selector.challenge.modeName = "challenge";
            selector.challenge.enabled = false;
            // Challenge sets only its roots and waves, so its sequence flags keep
            // GameModeConfiguration's defaults. Both modes hold the same roots array, and so the
            // same map objects.
            selector.challenge.gameModeSettings = new GameModeConfiguration { mapRoots = roots, waveConfig = Waves(targeted(), corner()) };

            // The mover is added after the Buttons animator, UFO and chicken exist, so it can be
            // wired to them.
            var mover = player.AddComponent<JudejimasMobile>();
            mover.buttons = buttons;
            mover.UFO = ufo;
            mover.chicken = chicken;
            // AnimatorControl sits on the character child but takes the player root and the
            // player's AudioSource, with a blank "jump" clip.
            var control = character.AddComponent<AnimatorControl>();
            control.thePlayer = player;
            control.jumpSource = player.GetComponent<AudioSource>();
            control.jumpClip = Build.Clip("jump");

            // The keepers of the score, the ad timer, the gold and the chosen skin and map.
            var score = Build.Object("Score").AddComponent<Score>();
            // Score writes to two texts: the in-play scoreText and the end text under Dead.
            score.scoreText = references.scoreText;
            score.scoreTextEnd = scoreEnd;
            // These keepers get no fields set here.
            Build.Object("PagrValdymas").AddComponent<PagrValdymas>();
            Build.Object("SkinPasirinkimas").AddComponent<SkinPasirinkimas>();
            Build.Object("MapPasirinkimas").AddComponent<MapPasirinkimas>();
            BuildMenus(references, mover);
        }

        /// <summary>
        /// Binds a parameterless instance method of target, by name, as a UnityAction.
        /// Delegate.CreateDelegate throws ArgumentException when no such method exists, so a name
        /// that doesn't match fails while the scene is being built, not on click.
        /// </summary>
        static UnityEngine.Events.UnityAction Handler(Component target, string method)
        {
            return (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), target, method);
        }

        /// <summary>A button and the handler its onClick is wired to, as the editor wires it.</summary>
        static Button Wired(string name, Transform parent, UnityEngine.Events.UnityAction onClick, string label = "")
        {
            // With the default label "" the button still gets an empty Text child.
            var b = Build.Button(name, parent, label);
            b.onClick.AddListener(onClick);
            return b;
        }

        static Text Status(Transform parent, bool active)
        {
            var t = Label("Status", parent);
            t.gameObject.SetActive(active);
            return t;
        }

        /// <summary>The death menu with the map shop and the level panels; the wardrobe with the
        /// skin shop; the level changer prompts.</summary>
        static void BuildMenus(FD_References references, JudejimasMobile mover)
        {
            // Every death-menu object below hangs under Dead.
            var dead = references.Dead.transform;
            // MapChange starts inactive. It is shared as mapCh by every map select component and
            // by both level panels.
            var mapChange = Build.Object("MapChange", 0, 0, dead);
            mapChange.SetActive(false);

            // The map previews: a map's button selects it once bought; its lock image carries the buy button.
            var maps = Build.Object("Maps", 0, 0, dead).transform;
            // The preview button starts with Button.enabled false. Its lock image is named with
            // the suffix 100, for example "Desert100", matching the FD_References field filled
            // from it.
            GameObject Preview(string name, out GameObject lockImage)
            {
                var preview = Build.Button(name, maps, name).gameObject;
                preview.GetComponent<Button>().enabled = false;
                lockImage = Build.Ui<Image>(name + "100", preview.transform).gameObject;
                return preview;
            }
            // The buying scripts keep their map's purchase on an object that is always there.
            var shop = Build.Object("MapShop", 0, 0, dead).transform;
            // The Default map skips Preview: its button stays enabled and has no lock image or buy
            // script.
            references.Default = Build.Button("Default", maps, "Default").gameObject;
            var defaultMap = references.Default.AddComponent<Default>();
            defaultMap.mapCh = mapChange;
            references.Default.GetComponent<Button>().onClick.AddListener(defaultMap.DefaultM);
            // The bought maps, as the scene file holds them: fields and handlers by name.
            var bought = new (string name, System.Type select, string handler, System.Type buy)[]
            {
                ("Desert", typeof(Desert), "DesertM", typeof(DesertPirkti)), ("Winter", typeof(Winter), "WintertM", typeof(WinterPirkti)),
                ("Swamp", typeof(Swamp), "SwampM", typeof(SwampPirkti)), ("Island", typeof(Island), "IslandM", typeof(IslandPirkti)),
                ("Spooky", typeof(Spooky), "SpookyM", typeof(SpookyPirkti)), ("Heaven", typeof(Heaven), "HeavenM", typeof(HeavenPirkti)),
                ("Space", typeof(FallingDanger.Space), "SpaceM", typeof(SpacePirkti)),
            };
            // For example, for Desert: references.Desert gets the preview and references.Desert100
            // the lock image. The Desert component gets mapCh, and its DesertM becomes the
            // preview's handler. A DesertPirkti object under MapShop gets the gold texts, and a
            // Buy button on the lock image calls its PirktiP. GetField returns null for an unknown
            // name, and SetValue on it then throws.
            foreach (var map in bought)
            {
                var preview = Preview(map.name, out var lockImage);
                typeof(FD_References).GetField(map.name).SetValue(references, preview);
                typeof(FD_References).GetField(map.name + "100").SetValue(references, lockImage);
                var select = preview.AddComponent(map.select);
                map.select.GetField("mapCh").SetValue(select, mapChange);
                preview.GetComponent<Button>().onClick.AddListener(Handler(select, map.handler));
                var buy = Build.Object(map.buy.Name, 0, 0, shop).AddComponent(map.buy);
                map.buy.GetField("goldText").SetValue(buy, references.goldText);
                map.buy.GetField("goldTextEnd").SetValue(buy, references.goldTextEnd);
                Build.Button("Buy", lockImage.transform, "").onClick.AddListener(Handler(buy, "PirktiP"));
            }

            // The arrow handlers bind directly, with no reflection.
            var mapRight = Build.Button("MapRight", dead, ">").gameObject.AddComponent<DesineButton>();
            mapRight.GetComponent<Button>().onClick.AddListener(mapRight.Desine);
            var mapLeft = Build.Button("MapLeft", dead, "<").gameObject.AddComponent<KaireButton>();
            mapLeft.GetComponent<Button>().onClick.AddListener(mapLeft.Kaire);

            // The level panels: the level display on (LvlE) or off (LvlD).
            var off = Build.Object("LevelOff", 0, 0, dead);
            // The LevelOff object starts inactive and goes only to LvlD, as off.
            off.SetActive(false);
            // LvlE and LvlD are the canvas objects made in BuildPlay. Both panels get the Maps
            // root and mapChange, and each becomes its own button.
            var levelEnable = references.LvlE.AddComponent<LvlE>();
            levelEnable.mapB = maps.gameObject; levelEnable.mapCh = mapChange;
            Build.Label("Text", references.LvlE.transform);
            references.LvlE.AddComponent<Button>().onClick.AddListener(levelEnable.LevelEnable);
            var levelDisable = references.LvlD.AddComponent<LvlD>();
            levelDisable.mapB = maps.gameObject; levelDisable.mapCh = mapChange; levelDisable.off = off;
            Build.Label("Text", references.LvlD.transform);
            references.LvlD.AddComponent<Button>().onClick.AddListener(levelDisable.LevelDisable);

            // The wardrobe: the skin thumbnails and their tiles in an unlock chain, and its arrows.
            var wardrobe = references.Wardrobe.transform;
            // The button sits on Dead itself: it activates the wardrobe and then deactivates Dead,
            // along with this button.
            Wired("OpenWardrobe", dead, () => { references.Wardrobe.SetActive(true); references.Dead.SetActive(false); }, "Skins");
            var exit = Build.Button("ExitWardrobe", wardrobe, "Back").gameObject.AddComponent<ExitSkins>();
            exit.GetComponent<Button>().onClick.AddListener(exit.ExitSkinsB);
            var thumbnails = new[] { "defaults", "beachs", "rockers", "spookys", "angels", "astronauts" };
            var objects = new GameObject[thumbnails.Length];
            // The thumbnails are plain images in the wardrobe, stored in order in the matching
            // references fields.
            for (int i = 0; i < thumbnails.Length; i++) objects[i] = Build.Ui<Image>(thumbnails[i], wardrobe).gameObject;
            references.defaults = objects[0]; references.beachs = objects[1]; references.rockers = objects[2];
            references.spookys = objects[3]; references.angels = objects[4]; references.astronauts = objects[5];

            // A skin tile starts with a disabled button and no Text child. Its price image is
            // named from the tile by dropping the last letter and adding 50, so "BeachB" gives
            // "Beach50". It holds a Price label and an inactive Status label.
            GameObject Tile(string name, out GameObject price)
            {
                var tile = Build.Button(name, wardrobe, null);
                tile.enabled = false;
                price = Build.Ui<Image>(name.Substring(0, name.Length - 1) + "50", tile.transform).gameObject;
                Label("Price", price.transform);
                Status(tile.transform, false);
                return tile.gameObject;
            }
            // Unlike the other tiles, DefaultB keeps its button enabled and its Status label
            // active, and it has no price image.
            references.DefaultB = Build.Button("DefaultB", wardrobe, null).gameObject;
            Label("Status", references.DefaultB.transform);
            references.DefaultB.GetComponent<Button>().onClick.AddListener(references.DefaultB.AddComponent<Defaultskin>().defaultB);
            // The bought skins, as the scene file holds them: fields and handlers by name.
            var skins = new (string name, System.Type wear, System.Type buy)[]
            {
                ("Beach", typeof(Beachskin), typeof(BeachSkinPirkti)), ("Rocker", typeof(RockerSkin), typeof(RockerSkinPirkti)),
                ("Spooky", typeof(SpookySkin), typeof(SpookySkinPirkti)), ("Angel", typeof(Angelskin), typeof(AngelSkinPirkti)),
                ("Astronaut", typeof(Astronautskin), typeof(AstronautSkinPirkti)),
            };
            // For example, for Beach: the tile goes to BeachB and the price to Beach50, and the
            // tile's click calls beachB on a Beachskin. The buy script sits on the price image
            // itself, which gets its own Button to PirktiP, unlike the maps, whose buy scripts sit
            // under MapShop.
            foreach (var skin in skins)
            {
                var tile = Tile(skin.name + "B", out var price);
                typeof(FD_References).GetField(skin.name + "B").SetValue(references, tile);
                typeof(FD_References).GetField(skin.name + "50").SetValue(references, price);
                tile.GetComponent<Button>().onClick.AddListener(Handler(tile.AddComponent(skin.wear), skin.name.ToLowerInvariant() + "B"));
                var buy = price.AddComponent(skin.buy);
                price.AddComponent<Button>().onClick.AddListener(Handler(buy, "PirktiP"));
                skin.buy.GetField("goldText").SetValue(buy, references.goldText);
                skin.buy.GetField("goldTextEnd").SetValue(buy, references.goldTextEnd);
            }

            var skinRight = Build.Button("SkinRight", wardrobe, ">").gameObject.AddComponent<Desine>();
            skinRight.GetComponent<Button>().onClick.AddListener(skinRight.Desines);
            var skinLeft = Build.Button("SkinLeft", wardrobe, "<").gameObject.AddComponent<Kaire>();
            skinLeft.GetComponent<Button>().onClick.AddListener(skinLeft.Kaires);
            // The wardrobe is switched off only after all its children and handlers exist.
            references.Wardrobe.SetActive(false);

            // The level changer prompt: it locks the mover until its exit is chosen.
            var prompt = Build.Object("LevelPrompt", 0, 0, references.Dead.transform.parent);
            // The prompt's parent is Dead's parent, the canvas, so it does not depend on whether
            // the death menu is active.
            var swipeHint = Build.Object("SwipeHint", 0, 0, prompt.transform);
            var choices = Build.Object("LevelChoices", 0, 0, prompt.transform);
            // The choices and the exit button start hidden. ExitLevl gets the choices as off and
            // the changer text as txt, while LevelChanger gets the choices, the exit, the swipe
            // hint and ResetI.
            choices.SetActive(false);
            var changerText = Label("LevelChanger", prompt.transform);
            var changer = changerText.gameObject.AddComponent<LevelChanger>();
            var exitLevel = Build.Button("ExitLevel", prompt.transform, "Done").gameObject.AddComponent<ExitLevl>();
            exitLevel.GetComponent<Button>().onClick.AddListener(exitLevel.Changer);
            exitLevel.off = choices; exitLevel.txt = changerText.gameObject;
            exitLevel.gameObject.SetActive(false);
            changer.on = choices; changer.exit = exitLevel.gameObject; changer.swipe = swipeHint; changer.resetI = references.ResetI;
            // The changer's text object doubles as its button.
            changerText.gameObject.AddComponent<Button>().onClick.AddListener(changer.Changer);
        }
    }
}
