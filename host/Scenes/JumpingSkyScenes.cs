// The scenes of src/JumpingSky. "PlayScreen": the world (WorldController) with the player on the
// ground, the rising fire, the camera with the sky layers, the dialogs with their pause and
// game-over groups, the labels and the fire gauge; the "Flatform" prefab is a trunk piece with
// three leaves a side (their item points, landing colliders, fall check points and shaking
// "leaf2"), and the rain, diamond, rocket and sky prefabs. Art is blank.
using JumpingSky;
using PigeonCoopToolkit.AllTheTags;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Hosting;

namespace Host.Scenes
{
    public static partial class JumpingSkyScenes
    {
        /// <summary>
        /// The play scene's name; Register maps it to BuildPlay.
        /// </summary>
        public const string Play = "PlayScreen";

        /// <summary>
        /// SceneList.RegisterAll calls this; the play scene is registered before the menu, shop and
        /// ranking scenes that RegisterMenus adds.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(Play, BuildPlay);
            RegisterMenus();
        }

        /// <summary>The leaves' layer: the landing rays and the fire's ray look for it.</summary>
        static int LeafLayer { get { return LayerMask.Define("leaf"); } }

        /// <summary>
        /// Makes a child called name at 0,0 under parent and returns the component of type T added
        /// to it, so a caller that needs the object uses .gameObject.
        /// </summary>
        internal static T Widget<T>(string name, Transform parent) where T : Component { return Build.Object(name, 0, 0, parent).AddComponent<T>(); }

        /// <summary>
        /// Each button gets a UISprite whose sprite name is the button's own name, so buttons that
        /// share a name, such as the Close buttons, also share a sprite name.
        /// </summary>
        internal static UIButton NguiButton(string name, Transform parent, EventDelegate.Callback onClick)
        {
            var button = Widget<UIButton>(name, parent);
            button.gameObject.AddComponent<UISprite>().spriteName = name;
            button.onClick.Add(new EventDelegate(onClick));
            return button;
        }

        /// <summary>
        /// Makes a child at x,y under the parent with a w by h BoxCollider2D, either solid or a
        /// trigger; its layer stays 0 unless one is passed, as it is for the leaf and ground
        /// colliders.
        /// </summary>
        static GameObject Box(string name, Transform parent, float x, float y, float w, float h, bool trigger, int layer = 0)
        {
            var g = Build.Object(name, x, y, parent);
            var box = g.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
            g.layer = layer;
            return g;
        }

        static GameObject Item(string name)
        {
            // Each item prefab is tagged with its own name, so ItemGold carries the tag ItemGold;
            // it also gets a sprite of the same name and a trigger collider.
            var item = Build.Tagged(Build.Prefab(name), name);
            Build.Sprite(item, name);
            item.AddComponent<BoxCollider2D>().isTrigger = true;
            return item;
        }

        static GameObject Leaf(string name, string side, Transform trunk, float x, float y, GameObject water)
        {
            // The leaf is tagged with its side, lleft or lright, and holds an ItemPoint 0.45 above
            // its centre.
            var leaf = Build.Tagged(Build.Object(name, x, y, trunk), side);
            Build.Sprite(leaf, "leaf");
            Build.Object("ItemPoint", 0, 0.45f, leaf.transform);
            // The solid 1.6 by 0.2 collider on the leaf layer is what the landing rays hit; the
            // trigger box after it is centred 1.6 up and is 1.2 tall, so it spans 1.0 to 2.2 above
            // the leaf.
            Build.Tagged(Box("colider", leaf.transform, 0, 0, 1.6f, 0.2f, false, LeafLayer), "LeafCollider");
            // Rising into it (feet above the leaf) makes the jump fall onto the leaf.
            Build.Tagged(Box("checkPoint", leaf.transform, 0, 1.6f, 1.6f, 1.2f, true), "leafCheckFall");
            // A separate leaf2 child carries the LeafController, with the shared water prefab and
            // a WaterPoint 0.1 above the leaf.
            var shaking = Build.Object("leaf2", 0, 0, leaf.transform).AddComponent<LeafController>();
            shaking.Water = water;
            shaking.WaterPoint = Build.Object("WaterPoint", 0, 0.1f, shaking.transform).transform;
            return leaf;
        }

        /// <summary>A trunk piece 3.5 high with a leaf on each side at three heights (RandomLeaf keeps one of each pair).</summary>
        static GameObject WaterPrefab()
        {
            // BuildPlay makes one water prefab and hands it to all six leaves of the Flatform
            // prefab and to the ground leaf.
            var water = Build.Prefab("Water");
            Build.Sprite(water, "water");
            return water;
        }

        static GameObject FlatformPrefab(GameObject water)
        {
            // The trunk body is a 0.4 by 3.5 trigger offset 1.5 up, so it reaches from 0.25 below
            // the piece's origin to 3.25 above it.
            var flatform = Build.Tagged(Build.Prefab("Flatform"), "Flatform");
            var body = flatform.AddComponent<BoxCollider2D>();
            body.size = new Vector2(0.4f, 3.5f);
            body.offset = new Vector2(0, 1.5f);
            body.isTrigger = true;
            var trunk = Build.Object("Trunk", 0, 0, flatform.transform);
            Build.Sprite(trunk, "trunk");
            // The pairs of leaves sit at heights 0, 1.17 and 2.33, about a third of 3.5 apart,
            // with the left leaf at x -1.2 and the right at 1.2.
            var tree = flatform.AddComponent<TreeManager>();
            tree.leafLeft1 = Leaf("leafLeft1", "lleft", trunk.transform, -1.2f, 0f, water);
            tree.leafRight1 = Leaf("leafRight1", "lright", trunk.transform, 1.2f, 0f, water);
            tree.leafLeft2 = Leaf("leafLeft2", "lleft", trunk.transform, -1.2f, 1.17f, water);
            tree.leafRight2 = Leaf("leafRight2", "lright", trunk.transform, 1.2f, 1.17f, water);
            tree.leafLeft3 = Leaf("leafLeft3", "lleft", trunk.transform, -1.2f, 2.33f, water);
            tree.leafRight3 = Leaf("leafRight3", "lright", trunk.transform, 1.2f, 2.33f, water);
            // The item prefabs are separate objects, not children of the Flatform, and TreeManager
            // holds them in its fields.
            tree.ItemGold = Item("ItemGold");
            tree.ItemRocket = Item("ItemRocket");
            tree.percentGold = 35;
            tree.percentRocket = 50;
            return flatform;
        }

        static GameObject SkyPrefab<T>(string name) where T : AbstractBgItem
        {
            // Each sky prefab gets a sprite of its own name and one component derived from
            // AbstractBgItem, here Wind, Clound, Star1 or Plannet.
            var prefab = Build.Prefab(name);
            Build.Sprite(prefab, name);
            prefab.AddComponent<T>();
            return prefab;
        }

        static void BuildPlay()
        {
            // Everything in the scene hangs under the PlayScreen root; the WorldController sits on
            // a World child and is also handed that root.
            var screen = Build.Object("PlayScreen").transform;
            var world = Build.Object("World", 0, 0, screen).AddComponent<WorldController>();
            world.PlayScreen = screen.gameObject;
            world.TreeHeight = 4f;
            world.stepforRocket = 4;
            var water = WaterPrefab();
            world.Flatform = FlatformPrefab(water);
            // The rain prefab is tagged rain, and its TweenPosition is disabled from the start, so
            // it only runs once a script enables it.
            world.Rain = Build.Tagged(Build.Prefab("Rain"), "rain");
            world.Rain.AddComponent<TweenPosition>().enabled = false;
            world.Rain.AddComponent<BoxCollider2D>().isTrigger = true;
            // The ground the player starts on is a wide leaf.
            var ground = Build.Object("Ground", 0, -4f, screen);
            // The ground's 6 by 1 collider at y -4 has its top at -3.5, and it is on the leaf
            // layer so the landing rays hit it just as they hit a leaf.
            Box("colider", ground.transform, 0, 0, 6f, 1f, false, LeafLayer);
            // The ground's leaf2 controller uses the ground itself as its water point, where a
            // tree leaf gets a WaterPoint child.
            var groundLeaf = Build.Object("leaf2", 0, 0, ground.transform).AddComponent<LeafController>();
            groundLeaf.Water = water;
            groundLeaf.WaterPoint = ground.transform;

            // The player on the ground, its character and shadow skeletons, its feet and rocket flames.
            var player = Build.Object("Player", 0.8f, -3.1f, screen);
            // The player sits at y -3.1 with a 0.8-high box, so its bottom is at -3.5, exactly the
            // ground's top; its BottomPoint at -0.4 marks that same height.
            player.tag = "Player";
            var body = Build.Body<BoxCollider2D>(player, RigidbodyType2D.Dynamic);
            body.size = new Vector2(0.6f, 0.8f);
            var hero = player.AddComponent<Player>();
            hero.World = world;
            // A hop rises into the next leaf's CheckFall box, and a hop across leaves its own side
            // before it rises that high; a rocket (a quarter more) is still rising when rockettime
            // ends, so its flight ends in a fresh CheckFall box on its side.
            hero.speedjumpX = 220f;
            hero.speedjumpY = 340f;
            // MinX and MaxX equal the x positions of the left and right leaves, -1.2 and 1.2.
            hero.MinX = -1.2f;
            hero.MaxX = 1.2f;
            hero.rockettime = 0.3f;
            // A bit mask with only the leaf layer's bit set; the fire gets the same mask below.
            hero.layerMaskFall = 1 << LeafLayer;
            hero.bottomPoint = Build.Object("BottomPoint", 0, -0.4f, player.transform).transform;
            hero.deletePoint = Build.Object("DeletePoint", 0, -2f, player.transform).transform;
            // PausePoint is placed under the screen, not under the player, at x 660 and y 1220
            // minus 11.5 times 128, which is -252.
            hero.pausePoint = Build.Object("PausePoint", 660, 1220 - 11.5f * 128f, screen).transform;
            hero.shadow = Build.Sprite(Build.Object("shadow", 0, -0.4f, player.transform), "shadow");
            hero.rocket = Build.Sprite(Build.Object("rocket", -0.2f, -0.3f, player.transform), "rocket");
            hero.rocket1 = Build.Sprite(Build.Object("rocket1", 0.2f, -0.3f, player.transform), "rocket");
            // Both flame sprites start fully transparent.
            hero.rocket.color = hero.rocket1.color = new Color(1, 1, 1, 0);
            // The world and the player share one SkeletonAnimation for the character and another
            // for its shadow.
            world.Animation = hero.Animation = Build.Object("Character", 0, 0, player.transform).AddComponent<SkeletonAnimation>();
            world.Shadow = hero.Animationshadow = Build.Object("CharacterShadow", 0, 0, player.transform).AddComponent<SkeletonAnimation>();
            // The Rocket child's RocketControllrt points back at the Player component.
            Build.Object("Rocket", 0, 0, player.transform).AddComponent<RocketControllrt>().player = hero;
            world.Player = player;

            var music = Build.Object("Music", 0, 0, screen);
            music.AddComponent<AudioSource>();
            // The MuicControll is added next to the AudioSource, and the same instance goes to
            // both the world and the player.
            var sounds = music.AddComponent<MuicControll>();
            sounds.Jump = Build.Clip("jump"); sounds.Fire = Build.Clip("fire"); sounds.GetDiamond = Build.Clip("diamond");
            sounds.gameover = Build.Clip("gameover"); sounds.rocket = Build.Clip("rocket");
            world.music = hero.music = sounds;

            // The fire rising from below, its gauge and the labels.
            var fire = Build.Object("Fire", 0, -9f, screen);
            // The fire starts at y -9, five below the ground, with a kinematic body whose 6 by 2
            // box is made a trigger on the next line.
            Build.Body<BoxCollider2D>(fire, RigidbodyType2D.Kinematic).size = new Vector2(6f, 2f);
            fire.GetComponent<BoxCollider2D>().isTrigger = true;
            var burning = fire.AddComponent<FireController>();
            burning.speed = 0.01f;
            burning.speedPlus = 0.001f;
            burning.Maxspeed = 0.03f;
            burning.distance = 9f;
            burning.World = world;
            burning.player = hero;
            burning.layermask = 1 << LeafLayer;
            // Point is 1 up, which is the top edge of the fire's 2-high box.
            burning.Point = Build.Object("Point", 0, 1f, fire.transform).transform;
            world.Fire = fire;

            var ui = Build.Object("UI", 0, 0, screen).transform;
            // The score label is tagged Score and the fire slider FireColumn; the world and the
            // fire share the one slider instance.
            world.lblScore = Widget<UILabel>("Score", ui);
            Build.Tagged(world.lblScore.gameObject, "Score");
            world.BestScore = Widget<UILabel>("BestScore", ui);
            world.diamondNumber = Widget<UILabel>("Diamonds", ui);
            world.FireColumn = burning.fireColumn = Widget<UISlider>("FireColumn", ui);
            Build.Tagged(world.FireColumn.gameObject, "FireColumn");
            world.Tap1 = Build.Object("Tap1", 0, 0, ui); world.Tap2 = Build.Object("Tap2", 0, 0, ui);
            world.Tap3 = Build.Object("Tap3", 0, 0, ui); world.Tap4 = Build.Object("Tap4", 0, 0, ui);
            // All four tap objects are hidden at start.
            foreach (var tap in new[] { world.Tap1, world.Tap2, world.Tap3, world.Tap4 }) tap.SetActive(false);

            // The dialogs: pause, game over, the sound switch.
            var dialog = Build.Object("Dialog", 0, 0, ui).AddComponent<DialogController>();
            // The dialog controller and the world each hold a reference to the other.
            dialog.world = world;
            world.DialogController = dialog;
            // Under the dialog, the pause group starts at y -2500 and the game-over group at
            // -5500; the pause background sprite starts at alpha 0.
            dialog.PauseGroup = Build.Object("PauseGroup", 0, -2500, dialog.transform);
            Widget<UISprite>("BackGround", dialog.PauseGroup.transform).alpha = 0f;
            // Resume and the top-level PauseButton both call dialog.PauseButton, and Replay in
            // either group calls PlayButton.
            NguiButton("Resume", dialog.PauseGroup.transform, dialog.PauseButton);
            NguiButton("Replay", dialog.PauseGroup.transform, dialog.PlayButton);
            NguiButton("Home", dialog.PauseGroup.transform, dialog.HomeButton);
            dialog.SoundObject = NguiButton("Sound", dialog.PauseGroup.transform, dialog.changeSoundState).gameObject;
            dialog.GameOverGroup = Build.Object("GameOverGroup", 0, -5500, dialog.transform);
            dialog.lblScore = Widget<UILabel>("lblScore", dialog.GameOverGroup.transform);
            dialog.lblBestScore = Widget<UILabel>("lblBestScore", dialog.GameOverGroup.transform);
            NguiButton("Replay", dialog.GameOverGroup.transform, dialog.PlayButton);
            NguiButton("Home", dialog.GameOverGroup.transform, dialog.HomeButton);
            NguiButton("Share", dialog.GameOverGroup.transform, dialog.ButtonShare);
            // The dialog gets the score label and the fire slider as GameObjects, the same objects
            // the world holds.
            dialog.ScoreObject = world.lblScore.gameObject;
            dialog.FireColumnObject = world.FireColumn.gameObject;
            NguiButton("PauseButton", ui, dialog.PauseButton);

            // The camera following the player, with the sky layers and the sky prefabs.
            var camera = Build.MainCamera();
            // The CameraController sits on the main camera, and the three sky layers, the effect
            // group and the cloud and planet points are made as the camera's children.
            var sky = camera.gameObject.AddComponent<CameraController>();
            sky.world = world;
            sky.distance = 2f;
            sky.sky1Score = 10;
            sky.sky2Score = 20;
            sky.percentEffWind = 5;
            sky.numberClound = 3;
            sky.numberStar = 5;
            sky.numberPlannet = 2;
            sky.sky1 = Build.Object("sky1", 0, 0, camera.transform); Build.Sprite(sky.sky1, "sky1");
            sky.sky2 = Build.Object("sky2", 0, 0, camera.transform); Build.Sprite(sky.sky2, "sky2");
            sky.sky3 = Build.Object("sky3", 0, 0, camera.transform); Build.Sprite(sky.sky3, "sky3");
            sky.EffectGroup = Build.Object("EffectGroup", 0, 0, camera.transform);
            // The cloud point is 3 above the camera and the planet point 4.
            sky.CloundPoint = Build.Object("CloundPoint", 0, 3, camera.transform).transform;
            sky.PlanetPoint = Build.Object("PlanetPoint", 0, 4, camera.transform).transform;
            // The sky prefabs are templates rather than children of the camera: one wind, one
            // cloud, one star and five planets.
            sky.Wind = SkyPrefab<Wind>("Wind");
            sky.Clound = SkyPrefab<Clound>("Clound");
            sky.Star = SkyPrefab<Star1>("Star");
            sky.Plannet1 = SkyPrefab<Plannet>("Plannet1"); sky.Plannet2 = SkyPrefab<Plannet>("Plannet2"); sky.Plannet3 = SkyPrefab<Plannet>("Plannet3");
            sky.Plannet4 = SkyPrefab<Plannet>("Plannet4"); sky.Plannet5 = SkyPrefab<Plannet>("Plannet5");
        }
    }
}
