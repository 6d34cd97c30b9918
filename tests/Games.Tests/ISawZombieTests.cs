/*
 * Loads ISawZombie scenes into HostRun, lets them run for set times or taps objects, and checks
 * the Spine animations, skins, colliders, audio, active objects and scene changes that result.
 * Skin and Animation read a zombie's SkeletonAnimation, and Animation gives null when no animation
 * is playing. Each test starts a fresh run, so its waits count from scene load.
 */
using System.Linq;
using Host.Scenes;
using ISawZombie;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class ISawZombieTests
    {
        static string Skin(GameObject zombie) { return zombie.GetComponent<SkeletonAnimation>().skeleton.Skin; }
        static string Animation(GameObject zombie) { return zombie.GetComponent<SkeletonAnimation>().state.Current?.Animation; }

        [Fact]
        public void MenuSawKillsTheZombieAndMapSceneFollowsHalfASecondLater()
        {
            // At 0.9 seconds the saw has already hit, but the scene change comes only after a
            // further half second.
            var run = new HostRun(ISawZombieScenes.Menu).Do("wait 0.9");
            var zombie = run.Find("Zombie");
            Assert.Equal("die 2", Animation(zombie));
            Assert.True(run.Find("Zombie/blood").activeSelf);
            // On death the polygon collider is switched off while the box collider stays on.
            Assert.False(zombie.GetComponent<PolygonCollider2D>().enabled);
            Assert.True(zombie.GetComponent<BoxCollider2D>().enabled);
            Assert.Equal(ISawZombieScenes.Menu, SceneManager.GetActiveScene().name);
            run.Do("wait 0.5");
            Assert.Equal(ISawZombieScenes.Map, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BladeKillsAZombieOnceAndEachZombieWearsOneOfFourSkins()
        {
            var run = new HostRun(ISawZombieScenes.Level).Do("wait 0.7");
            var zombie = run.Find("ZombieA");
            Assert.Equal("die 2", Animation(zombie));
            // After 0.6 more seconds the blade has passed below 1.5, yet the plays summed over all
            // the zombie's audio sources total one, so the kill sound does not repeat.
            run.Do("wait 0.6");
            Assert.True(run.Find("BladeB").transform.position.y < 1.5f);
            Assert.Equal(1, zombie.GetComponents<AudioSource>().Sum(a => a.plays));
            Assert.Contains(Skin(zombie), new[] { "da xam", "da xanh", "toc do", "toc vang" });
            // ZombieB, which this blade does not reach, is still idle.
            Assert.Equal("idle", Animation(run.Find("ZombieB")));
        }

        [Fact]
        public void ZombieOnAMovingPadRidesIt()
        {
            var run = new HostRun(ISawZombieScenes.Level).Do("wait 1");
            var zombie = run.Find("ZombieD");
            // Being parented to the pad carries the zombie along past x of -6.
            Assert.Equal("MovingPad", zombie.transform.parent.name);
            Assert.True(zombie.transform.position.x > -6f);
        }

        [Fact]
        public void TappingABombExplodesItBurnsZombiesInTheBlastAndHidesTheTutorial()
        {
            // TapOn taps the bomb before any time passes; 0.1 seconds is enough for the blast.
            var run = new HostRun(ISawZombieScenes.Level).TapOn("Bomb").Do("wait 0.1");
            Assert.False(run.Find("Bomb").activeSelf);
            // Single with y above zero picks the bomb's explosion and fails if there is none or
            // more than one.
            var explosion = Object.FindObjectsOfType<Explosion>().Single(e => e.transform.position.y > 0);
            Assert.Equal(new Vector3(0, 2.5f, 0), explosion.transform.position);
            // ZombieB, inside the blast, is hidden and marked dead and leaves a burn sprite, while
            // ZombieA outside it stays.
            Assert.False(run.Find("ZombieB").activeSelf);
            Assert.True(run.Find("ZombieB").GetComponent<Zombie>().isDead);
            Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.sprite.name == "zombie burn");
            Assert.True(run.Find("ZombieA").activeSelf);
            // Take(1) checks only the first one-shot, so any later sounds do not matter.
            Assert.Equal(new[] { "bomb" }, run.Find("UIScript").GetComponent<AudioSource>().oneShots.Take(1));
            Assert.False(run.Find("TutorialHand").activeSelf);
            Assert.False(run.Find("TutorialText").activeSelf);

            // The explosion hides itself when its animation ends.
            run.Do("wait 1.1");
            Assert.False(explosion.gameObject.activeSelf);
        }

        [Fact]
        public void TutorialStaysBeyondLevelOneAndAMissedTapDoesNothing()
        {
            var run = new HostRun(ISawZombieScenes.Level);
            // Level 2 is set before any step runs, so the tutorial stays up even after the bomb
            // goes off.
            PlayerPrefs.SetInt(Constant.SELECTED_LEVEL, 2);
            // A tap in the corner hits nothing: the bomb stays and no explosion exists.
            run.Do("tap 10 10");
            Assert.True(run.Find("Bomb").activeSelf);
            Assert.Empty(Object.FindObjectsOfType<Explosion>());
            run.TapOn("Bomb");
            Assert.False(run.Find("Bomb").activeSelf);
            Assert.True(run.Find("TutorialHand").activeSelf);
        }

        [Fact]
        public void DartKillsAZombieAndExplodesABomb()
        {
            var run = new HostRun(ISawZombieScenes.Level).Do("wait 0.4");
            Assert.Equal("die 2", Animation(run.Find("ZombieC")));
            // At 0.4 seconds the dart has killed ZombieC but Bomb2 is still active; by 1.1 it has
            // exploded, leaving exactly one explosion.
            Assert.True(run.Find("Bomb2").activeSelf);
            run.Do("wait 0.7");
            Assert.False(run.Find("Bomb2").activeSelf);
            Assert.Single(Object.FindObjectsOfType<Explosion>());
        }

        [Fact]
        public void TappingTheRopeButtonRemovesTheRope()
        {
            var run = new HostRun(ISawZombieScenes.Level).TapOn("RopeButton");
            Assert.False(run.Find("Rope").activeSelf);
        }

        [Fact]
        public void TennisBallTurnsTheFanOnAndPushesTheBoxerOnce()
        {
            var run = new HostRun(ISawZombieScenes.Level);
            Assert.False(run.Find("Wind").activeSelf);
            // Before the ball arrives, the wind is off and the switch sprite is flipped.
            Assert.True(run.Find("FanSwitch").GetComponent<SpriteRenderer>().flipY);
            run.Do("wait 1.5");
            Assert.True(run.Find("FanBlades").GetComponent<Animator>().GetBool("canRotate"));
            Assert.False(run.Find("FanSwitch").GetComponent<SpriteRenderer>().flipY);
            Assert.True(run.Find("Wind").activeSelf);
            // The pushes are exact velocities: 200 sideways for the head and 50 upward for the
            // switch.
            Assert.Equal(new Vector2(200, 0), run.Find("BoxerHead").GetComponent<Rigidbody2D>().velocity);
            Assert.Equal(new Vector2(0, 50), run.Find("BoxerSwitch").GetComponent<Rigidbody2D>().velocity);
        }
    }
}
