// The scenes of src/ISawZombie: the menu, where a saw falls onto a zombie; a level with zombies,
// bombs, a dart, blades, a fan and its switch, a boxer, a moving pad and a rope button; and
// "MapScene", which holds no script of that folder (an empty placeholder).
using ISawZombie;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Hosting;

namespace Host.Scenes
{
    public static class ISawZombieScenes
    {
        public const string Menu = "ZombieMenu";
        public const string Level = "ZombieLevel";
        public const string Map = "MapScene";

        public static void Register()
        {
            Engine.RegisterScene(Menu, BuildMenu);
            Engine.RegisterScene(Level, BuildLevel);
            // MapScene is built with a main camera and nothing else.
            Engine.RegisterScene(Map, () => Build.MainCamera());
        }

        static GameObject Zombie(string name, float x, float y)
        {
            // The "zombie" tag is set on each zombie object this helper builds.
            var g = Build.Tagged(Build.Object(name, x, y), "zombie");
            g.AddComponent<SkeletonAnimation>().AnimationName = "idle";
            // The polygon collider on the kinematic body serves the living zombie. The second, box
            // collider is built disabled and has no body of its own.
            var shape = Build.Body<PolygonCollider2D>(g, RigidbodyType2D.Kinematic);
            shape.points = new[] { new Vector2(-0.5f, -1f), new Vector2(0.5f, 1f) };
            var dead = g.AddComponent<BoxCollider2D>();
            dead.size = new Vector2(1f, 0.5f);
            dead.enabled = false;
            // Two separate sources hold the two death clips, so each clip gets its own
            // AudioSource.
            g.AddComponent<AudioSource>().clip = Build.Clip("zombie die 1");
            g.AddComponent<AudioSource>().clip = Build.Clip("zombie die 2");
            var zombie = g.AddComponent<Zombie>();
            zombie.blood = Build.Object("blood", 0, 0, g.transform);
            Build.Sprite(zombie.blood, "blood");
            // The blood sprite is a hidden child until the zombie shows it.
            zombie.blood.SetActive(false);
            return g;
        }

        /// <summary>
        /// The sprite takes the object's own name; gravityScale defaults to 1, and the dart passes
        /// 0.
        /// </summary>
        static GameObject Falling(string name, string tag, float x, float y, float gravityScale = 1f)
        {
            var g = Build.Tagged(Build.Object(name, x, y), tag);
            Build.Sprite(g, name);
            Build.Body<BoxCollider2D>(g, RigidbodyType2D.Dynamic, gravityScale).size = new Vector2(0.4f, 0.4f);
            return g;
        }

        static void BuildMenu()
        {
            Build.MainCamera();
            Zombie("Zombie", 0, -2);
            // The saw starts at y 3, five units above the zombie at y -2, on a dynamic circle body
            // of radius 0.5.
            var saw = Build.Tagged(Build.Object("Saw", 0, 3), "menusaw");
            Build.Sprite(saw, "saw");
            Build.Body<CircleCollider2D>(saw, RigidbodyType2D.Dynamic).radius = 0.5f;
        }

        static GameObject BombPrefab()
        {
            // The burn prefab is built once and passed on through the blast's ExplosionTrigger.
            var burn = Build.Prefab("zombie_burn");
            Build.Sprite(burn, "zombie burn");
            var explosion = Build.Prefab("Explosion");
            var skeleton = explosion.AddComponent<SkeletonAnimation>();
            skeleton.AnimationName = "explosion";
            explosion.AddComponent<Explosion>();
            var blast = Build.Object("Blast", 0, 0, explosion.transform);
            // The blast is a trigger circle of radius 1.5. Its isTrigger flag is set through
            // GetComponent after Build.Body returns the collider.
            Build.Body<CircleCollider2D>(blast, RigidbodyType2D.Kinematic).radius = 1.5f;
            blast.GetComponent<CircleCollider2D>().isTrigger = true;
            blast.AddComponent<ExplosionTrigger>().zomebie_burn = burn;
            // Explosion keeps a reference to its own blast child.
            explosion.GetComponent<Explosion>().triggerCheck = blast;
            return explosion;
        }

        static void Bomb(string name, float x, float y, GameObject explosion)
        {
            var bomb = Build.Object(name, x, y);
            Build.Sprite(bomb, "bomb");
            Build.Body<CircleCollider2D>(bomb, RigidbodyType2D.Kinematic).radius = 0.4f;
            // Each bomb stores the explosion prefab; both bombs in the level share the one that
            // BombPrefab builds.
            bomb.AddComponent<Bomb>().explosion = explosion;
        }

        static void BuildLevel()
        {
            Build.MainCamera();
            var ui = Build.Object("UIScript");
            ui.AddComponent<AudioSource>();
            ui.AddComponent<GamePlayUIScript>().bombSound = Build.Clip("bomb");
            // Both tutorial objects get the "tutorial" tag, at (0, 4).
            foreach (var name in new[] { "TutorialHand", "TutorialText" }) Build.Tagged(Build.Object(name, 0, 4), "tutorial");

            // Two blades fall onto the first zombie, one after the other.
            Zombie("ZombieA", -2, 0);
            // The blades share ZombieA's x of -2 and start 3 and 6 units above it, so BladeA lands
            // first.
            Falling("BladeA", "blade", -2, 3);
            Falling("BladeB", "blade", -2, 6);

            // A tapped bomb with a zombie in its blast.
            var explosion = BombPrefab();
            Bomb("Bomb", 0, 2.5f, explosion);
            // ZombieB stands 0.9 units to the right of the bomb, inside the blast's radius of 1.5.
            Zombie("ZombieB", 0.9f, 2.5f);

            // A dart flies right through a zombie and into a second bomb.
            Zombie("ZombieC", -1f, -4f);
            Bomb("Bomb2", 1f, -4f, explosion);
            // With a gravity scale of 0 and a speed of 3 to the right along y -4, the dart's
            // centre goes from x -2.6 to the zombie at x -1 in about 0.53 s and to the bomb at x 1
            // in 1.2 s.
            var dart = Falling("Dart", "dart", -2.6f, -4f, 0f);
            dart.GetComponent<Rigidbody2D>().velocity = new Vector2(3f, 0);

            // A rope button and its rope.
            var button = Build.Object("RopeButton", 1.5f, 4f);
            Build.Sprite(button, "rope button");
            button.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            var rope = Build.Object("Rope", 1.5f, 3f);
            Build.Sprite(rope, "rope");
            // The button is given the rope object it is meant to remove.
            button.AddComponent<ButtonPlayScript>().ropeToRemove = rope;

            // A tennis ball falls through the boxer's trigger and onto the fan switch.
            Falling("TennisBall", "tennis ball", 2f, 2f);
            var boxer = Build.Object("Boxer", 2f, 0f);
            boxer.AddComponent<BoxCollider2D>().isTrigger = true;
            var boxerScript = boxer.AddComponent<BoxerScript>();
            boxerScript.dauDam = Build.Object("BoxerHead", 3f, 0.5f);
            // The boxer's head and switch have dynamic bodies with a gravity scale of 0, so they
            // stay in place until something moves them.
            Build.Body<BoxCollider2D>(boxerScript.dauDam, RigidbodyType2D.Dynamic, 0f);
            boxerScript.topSwitch = Build.Object("BoxerSwitch", 3f, 1f);
            Build.Body<BoxCollider2D>(boxerScript.topSwitch, RigidbodyType2D.Dynamic, 0f);
            var fan = Build.Object("Fan", 4f, -2f);
            var fanSwitch = Build.Object("FanSwitch", 2f, -2f);
            fanSwitch.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.3f);
            Build.Sprite(fanSwitch, "fan switch");
            fanSwitch.AddComponent<FanSwitch>().fan = fan;
            var fanScript = fan.AddComponent<FanScript>();
            fanScript.fanAnimation = Build.Object("FanBlades", 0, 0, fan.transform);
            fanScript.fanAnimation.AddComponent<Animator>();
            fanScript.fanSwitch = fanSwitch;
            fanScript.fanWind = Build.Object("Wind", -1f, 0, fan.transform);

            // A zombie standing on a moving pad (off screen to the left).
            var pad = Build.Tagged(Build.Object("MovingPad", -6f, -2.5f), "movingpad");
            // The pad's kinematic body keeps its set velocity regardless of gravity. At 0.5 units
            // a second it moves its centre from x -6 to x 0 in 12 s, with ZombieD starting one
            // unit above it.
            var padBox = Build.Body<BoxCollider2D>(pad, RigidbodyType2D.Kinematic);
            padBox.size = new Vector2(1.5f, 0.3f);
            padBox.isTrigger = true;
            pad.GetComponent<Rigidbody2D>().velocity = new Vector2(0.5f, 0);
            Zombie("ZombieD", -6f, -1.5f);
            Build.Object("Target", 0, -1).AddComponent<Target>();
        }
    }
}
