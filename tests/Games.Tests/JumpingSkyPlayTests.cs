/*
 * Plays the JumpingSky play scene by tapping screen sides and reading WorldController state:
 * score, leaves, platforms, fire and game state. Step taps the side of NextLeaf, the lowest leaf
 * above the player, and then polls until the score changes; Climb repeats Step, and Miss taps the
 * wrong side on purpose. World looks up the WorldController again on each use, so it follows scene
 * reloads.
 */
using System.Linq;
using Host.Scenes;
using JumpingSky;
using PigeonCoopToolkit.AllTheTags;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class JumpingSkyPlayTests
    {
        /// <summary>
        /// Taps the left and right parts of the screen at the same height.
        /// </summary>
        const string Left = "tap 180 640", Right = "tap 540 640";

        static HostRun Play(string prefs = null) { return new HostRun(JumpingSkyScenes.Play, prefs == null ? null : HostRun.Prefs(prefs)).Do("wait 0.1"); }
        static WorldController World { get { return Object.FindObjectOfType<WorldController>(); } }

        /// <summary>A tap on the side of the next leaf, then frames until the jump has landed.</summary>
        static HostRun Climb(HostRun run, int steps)
        {
            for (int i = 0; i < steps; i++) Step(run);
            return run;
        }

        static void Step(HostRun run)
        {
            var score = World.Score;
            run.Do(NextLeaf(run).HasTag("lleft") ? Left : Right);
            // Polls every 0.05 seconds, at most 40 times, until the score moves; if it never does,
            // the step ends without error and the caller's checks fail instead. The extra 0.1 lets
            // the landing settle.
            for (int frames = 0; frames < 40 && World.Score == score; frames++) run.Do("wait 0.05");
            run.Do("wait 0.1");
        }

        /// <summary>The lowest leaf above the player.</summary>
        static GameObject NextLeaf(HostRun run)
        {
            var y = run.Find("Player").transform.position.y;
            // First throws when no leaf is above the player.
            return World.arrLeaf.Where(l => l != null && l.transform.position.y > y).OrderBy(l => l.transform.position.y).First();
        }

        static HostRun Miss(HostRun run)
        {
            var next = NextLeaf(run);
            var player = run.Find("Player").transform.position.x;
            // The side of the next leaf is missed: a jump up where it is on the other side, or across.
            return run.Do(next.HasTag("lleft") == (player < 0) ? (player < 0 ? Right : Left) : (player < 0 ? Left : Right));
        }

        [Fact]
        public void TappingTheSideOfTheNextLeafJumpsLandsAndScoresWhileTheTreeGrows()
        {
            var run = Play();
            var pieces = World.arrFlatform.Count;
            Climb(run, 6);
            Assert.Equal(6, World.Score);
            Assert.Equal("6", run.Find<UILabel>("Score").text);
            Assert.True(World.arrFlatform.Count > pieces);
            Assert.True(PlayerPrefs.HasKey("LeafSide"));
            // After six steps the player stands half a unit above the sixth leaf, compared to one
            // decimal place.
            Assert.Equal(World.arrLeaf[5].transform.position.y + 0.5f, run.Find("Player").transform.position.y, 1);
        }

        [Fact]
        public void AMissedLeafFallsIntoTheFireAndEndsTheGame()
        {
            var run = Climb(Play("{\"ints\": {\"HighScore\": 1}}"), 2);
            // Twelve seconds let the player fall into the fire and the game-over screen appear.
            Miss(run).Do("wait 12");
            Assert.Equal(WorldController.GameSate.GAMEOVER, World.State);
            Assert.Equal("Score : 2", run.Find<UILabel>("lblScore").text);
            Assert.Equal("BestScore : 2", run.Find<UILabel>("lblBestScore").text);
            // The score of 2 beats the seeded best of 1, so it becomes the new HighScore.
            Assert.Equal(2, PlayerPrefs.GetInt("HighScore"));
            Assert.Equal("die", run.Find<SkeletonAnimation>("Character").state.Current.Animation);
        }

        [Fact]
        public void ADiamondCountsAndARocketFromBelowOrAcrossCarriesThePlayerUpScoringEachLeaf()
        {
            var run = new HostRun(JumpingSkyScenes.Menu).Do("wait 0.5", "click Play", "wait 0.1");
            var reached = new System.Collections.Generic.HashSet<bool>();
            // Up to 80 steps, until a diamond has been picked up and rockets have been taken both
            // from below and across.
            for (int climbed = 0; climbed < 80 && (PlayerPrefs.GetInt("Diamond") == 0 || reached.Count < 2); climbed++)
            {
                var next = NextLeaf(run);
                // The comparison binds before the equality, so this holds when the leaf is on the
                // player's side, a jump straight up.
                var fromBelow = next.HasTag("lleft") == run.Find("Player").transform.position.x < 0;
                var rocket = next.GetComponentsInChildren<TagList>().Any(t => t.tags.Contains("ItemRocket"));
                var before = World.Score;
                // Leaves with a collider under their colider child, taken before the step to bound
                // what the rocket can score.
                var solid = World.arrLeaf.Where(l => l != null && l.transform.Find("colider").GetComponent<Collider2D>() != null).ToList();
                Step(run);
                if (!rocket) continue;
                // For example, with three such leaves passed below the player, a rocket step
                // scores between 2 and 4.
                Assert.True(World.Score - before >= 2);
                // The landing scores, and each leaf left below with its collider scores once.
                Assert.True(World.Score - before <= 1 + solid.Count(l => l != null && l.transform.position.y < run.Find("Player").transform.position.y));
                var landed = World.Score;
                Step(run);
                // After the rocket, the next ordinary step scores exactly one.
                Assert.Equal(landed + 1, World.Score);
                reached.Add(fromBelow);
            }
            Assert.True(PlayerPrefs.GetInt("Diamond") > 0);
            Assert.Equal(PlayerPrefs.GetInt("Diamond").ToString(), run.Find<UILabel>("Diamonds").text);
            Assert.Equal(2, reached.Count);
        }

        [Fact]
        public void TheFireSpeedsUpWithTheScoreBurnsLeavesAndMovesTheGauge()
        {
            var run = Climb(Play(), 1);
            var fire = run.Find("Fire").transform;
            var y0 = fire.position.y;
            run.Do("wait 1");
            var slow = fire.position.y - y0;
            var gauge = run.Find<UISlider>("FireColumn").value;
            Climb(run, 6);
            y0 = fire.position.y;
            run.Do("wait 1");
            // After six more leaves the fire rises more than 1.3 times as far in one second.
            Assert.True(fire.position.y - y0 > slow * 1.3f);
            Assert.NotEqual(gauge, run.Find<UISlider>("FireColumn").value);
            run.Do("wait 8");
            // Eight more seconds let the fire burn the ground, whose collider child is then gone.
            Assert.Null(run.Find("Ground/colider"));
        }

        [Fact]
        public void PauseStopsTimeResumeGoesOnAndReplayAndHomeLoadTheirScreens()
        {
            var run = Climb(Play(), 1).Do("click PauseButton");
            // Pause stops time completely and puts the world in its pause state.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(WorldController.GameSate.PAUSEINGAME, World.State);
            run.Do("wait 0.6");
            // By 0.6 seconds the pause background has faded fully in.
            Assert.Equal(1f, run.Find<UISprite>("PauseGroup/BackGround").alpha);
            run.Do("click PauseGroup/Resume");
            Assert.Equal(1f, Time.timeScale);
            // Resume restores time and sets the REPLAY state; Replay later resets the score to 0.
            Assert.Equal(WorldController.GameSate.REPLAY, World.State);
            run.Do("wait 0.6", "click PauseGroup/Replay", "wait 0.1");
            Assert.Equal(0, (int)World.Score);
            run.Do("click GameOverGroup/Home", "wait 0.1");
            Assert.Equal("MenuScreen", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheSavedCharacterTheSkyTheRainAndTheTapHints()
        {
            var run = Play("{\"ints\": {\"CharacterID\": 1}}");
            Assert.Equal("fox", run.Find<SkeletonAnimation>("Character").skeleton.Skin);
            // The first hint is Tap1 or Tap2, chosen by the first leaf's side; the second is Tap3
            // or Tap4, chosen by the second leaf's side.
            var first = NextLeaf(run).HasTag("lleft") ? "Tap1" : "Tap2";
            Assert.True(run.Find(first).activeSelf);
            var second = World.arrLeaf[1].HasTag("lleft") ? "Tap3" : "Tap4";
            Climb(run, 1);
            Assert.False(run.Find(first).activeSelf);
            Assert.True(run.Find(second).activeSelf);
            // Waits until 5.1 seconds have passed since start, by which point exactly one rain
            // object exists.
            run.Do("wait " + (5.1f - Time.time));
            Assert.Single(World.gameRainArr.Cast<GameObject>().Where(r => r != null));

            var climb = Climb(Play(), 11);
            // By eleven leaves the first sky layer has begun to fade and stars appear; after
            // eleven more the second sky fades too.
            Assert.True(climb.Find<SpriteRenderer>("sky1").color.a < 1f);
            Assert.NotEmpty(Object.FindObjectsOfType<Star1>());
            Climb(climb, 11);
            Assert.True(World.Score > 20 && climb.Find<SpriteRenderer>("sky2").color.a < 1f);
            Assert.DoesNotContain("error:", climb.Output.ToString());
        }
    }
}
