/*
 * Drives the FallingDanger play scene through HostRun with key, swipe, wait and quit commands,
 * then checks the player's cell, object and UI state, PlayerPrefs and how many output lines hold a
 * given log text. Each test starts its own session on a fresh data folder unless it reopens an
 * earlier run's DataFolder. Saved prefs only take effect when HostRun.Prefs writes them before the
 * session starts. Play, Cell and Count are the shared helpers that every test builds on.
 */
using System.Linq;
using FallingDanger;
using Host.Scenes;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    public class FallingDangerTests
    {
        /// <summary>
        /// Saved prefs with lvlPref set to 1; the stage, wave and "casual:HighScore" expectations
        /// below hold for sessions started with it.
        /// </summary>
        const string Casual = "{\"ints\": {\"lvlPref\": 1}}";

        /// <summary>
        /// With null prefs no prefs file is written, so the scene starts from its defaults;
        /// otherwise HostRun.Prefs writes playerprefs.json into the data folder before start.
        /// </summary>
        static HostRun Play(string prefs = null) { return new HostRun(FallingDangerScenes.Play, prefs == null ? null : HostRun.Prefs(prefs)); }
        static Vector3 Cell(HostRun run) { return run.Find("Player").transform.position; }
        /// <summary>
        /// Matches by substring on each output line, so one log line counts once however often the
        /// text occurs elsewhere in it.
        /// </summary>
        static int Count(HostRun run, string text) { return run.Output.ToString().Split('\n').Count(l => l.Contains(text)); }

        [Fact]
        public void KeysAndSwipesMoveOneCellNeverOffTheBoard()
        {
            // One "down" from the start cell lands at x = -1, so each press moves exactly one cell
            // on x.
            var run = Play().Do("key down", "wait 0.5");
            Assert.Equal(new Vector3(-1, 0.5f, 0), Cell(run));
            // Two more presses reach only x = -2: the second is refused at the board edge, and
            // Ucol is set there.
            run.Do("key down", "wait 0.5", "key down", "wait 0.5");
            Assert.Equal(new Vector3(-2, 0.5f, 0), Cell(run));
            Assert.True(run.Find<JudejimasMobile>("Player").Ucol);
            // "up" undoes one step on x, and "left" adds 1 to z, giving (-1, 0.5, 1).
            run.Do("key up", "wait 0.5", "key left", "wait 0.5");
            Assert.Equal(new Vector3(-1, 0.5f, 1), Cell(run));
            // A drag from x 400 to x 200 at the same height is read as "left" and adds 1 to z.
            run.Do("swipe 400 600 200 600 0.2", "wait 0.5");
            Assert.Equal(new Vector3(-1, 0.5f, 2), Cell(run));
            // Here dy = 300 outweighs dx = 100, so the swipe counts as "up" and x goes from -1 to
            // 0.
            run.Do("swipe 400 600 500 900 0.2", "wait 0.5");
            Assert.Equal(new Vector3(0, 0.5f, 2), Cell(run));
        }

        [Fact]
        public void TheFirstMoveStartsTheRunAndHidesTheIntro()
        {
            var run = Play();
            // Before any move the stone spawner is disabled and the "Point" intro object is shown.
            Assert.False(FallingStones.Instance.enabled);
            Assert.True(run.Find("Point").activeSelf);
            run.Do("key down");
            Assert.True(FallingStones.Instance.enabled);
            Assert.False(run.Find("Point").activeSelf);
            Assert.False(run.Find<UnityEngine.UI.Text>("gameModeText").enabled);
            // Exactly one wave-1 line proves the first move starts the run once, not per key.
            Assert.Equal(1, Count(run, "log: running wave 1"));
        }

        [Fact]
        public void WavesFallAndBurstThenTheCountdownBringsTheNextStage()
        {
            // With the Casual prefs the first asteroid lands on cell x = 2, z = 2 after 1.2 s.
            var run = Play(Casual).Do("key down", "wait 1.2");
            var rock = Object.FindObjectsOfType<Asteroid>().First();
            Assert.Equal(new Vector2(2, 2), new Vector2(rock.transform.position.x, rock.transform.position.z));
            run.Do("wait 2");
            // Two seconds later it has burst: its particles object is active and its rigidbody
            // kinematic.
            Assert.True(rock.particles.activeSelf);
            Assert.True(rock.rgb.isKinematic);
            run.Do("wait 0.3");
            // The stage-clear countdown starts at "3" and ticks once per second; after 2.1 s more
            // it is hidden and stage 1 is shown.
            Assert.True(run.Find("StageClearCountDown").activeSelf);
            Assert.Equal("3", run.Find<UnityEngine.UI.Text>("StageClearCountDown").text);
            run.Do("wait 1");
            Assert.Equal("2", run.Find<UnityEngine.UI.Text>("StageClearCountDown").text);
            run.Do("wait 2.1");
            Assert.False(run.Find("StageClearCountDown").activeSelf);
            Assert.Equal("1", run.Find<UnityEngine.UI.Text>("stageTitle").text);
            Assert.True(run.Find("Maps/DefaultM/stage1").activeSelf);
            Assert.Equal(1, Count(run, "log: running wave 3"));

            // A new game in the same mode starts again at the mode's first stage.
            run.Find("GameModes").SetActive(false);
            // Turning GameModes off and on starts a new game, so the begin line now appears twice
            // and stage 1 is hidden again.
            run.Find("GameModes").SetActive(true);
            Assert.Equal(2, Count(run, "log: Game Mode Begin at 0/0"));
            Assert.False(run.Find("Maps/DefaultM/stage1").activeSelf);
        }

        [Fact]
        public void AHazardKillsThePlayerAndEndsTheRun()
        {
            // Without the Casual prefs a hazard reaches the player within 6 s.
            var run = Play().Do("key down", "wait 6");
            Assert.True(run.Find<JudejimasMobile>("Player").dead);
            Assert.Equal(1, Count(run, "log: Player killed!"));
            // Each teardown step is logged exactly once: handlers removed, wave 1 cancelled and
            // the Lvl7 object gone.
            Assert.Equal(1, Count(run, "log: GameModes: removing game event handlers"));
            Assert.Equal(1, Count(run, "log: wave 1 cancelled"));
            Assert.Null(run.Find<Asteroidlvl>("Lvl7"));
            var spawned = Count(run, "spawning object");
            // After death no further objects spawn, wave 2 never runs, and the key press no longer
            // moves the player from (-1, 0.5, 0).
            run.Do("wait 10", "key down", "wait 0.5");
            Assert.Equal(spawned, Count(run, "spawning object"));
            Assert.Equal(0, Count(run, "running wave 2"));
            Assert.Equal(new Vector3(-1, 0.5f, 0), Cell(run));
        }

        [Fact]
        public void TheHighestWaveIsSavedWhenBeatenAndSurvivesARestart()
        {
            var run = Play(Casual).Do("key down", "wait 3");
            Assert.Equal("HIGHEST WAVE 2", run.Find<UnityEngine.UI.Text>("scoreText").text);
            run.Do("quit");
            // A null beforeStart reuses the earlier DataFolder untouched, so the shown wave comes
            // from what the first run saved.
            var again = new HostRun(FallingDangerScenes.Play, null, run.DataFolder).Do("wait 0.1");
            Assert.Equal("HIGHEST WAVE 2", again.Find<UnityEngine.UI.Text>("scoreText").text);

            // The saved score 10 beats the reached wave 2, so it stays 10: the high score is
            // written only when it is beaten.
            var better = Play("{\"ints\": {\"lvlPref\": 1, \"casual:HighScore\": 10}}").Do("key down", "wait 3");
            Assert.Equal(10, PlayerPrefs.GetInt("casual:HighScore"));
            Assert.Equal("HIGHEST WAVE 10", better.Find<UnityEngine.UI.Text>("scoreText").text);
        }

        [Fact]
        public void TheAdPanelShowsWhenTheSavedCountdownRunsOut()
        {
            // With 3 s on the saved countdown, 1 s in the ad panel is still hidden.
            var run = Play("{\"floats\": {\"timerPref\": 3}}").Do("wait 1");
            Assert.False(run.Find("ADS").activeSelf);
            run.Do("quit");
            // The reopened run is hidden at 1.5 s and shown by 2.1 s, which fits the 2 s left at
            // quit resuming rather than the full 3 s.
            var again = new HostRun(FallingDangerScenes.Play, null, run.DataFolder).Do("wait 1.5");
            Assert.False(again.Find("ADS").activeSelf);
            again.Do("wait 0.6");
            Assert.True(again.Find("ADS").activeSelf);
        }

        [Fact]
        public void EachMapAppliesItsThemeWhileEnabled()
        {
            var run = Play(Casual);
            var mover = run.Find<JudejimasMobile>("Player");
            var character = run.Find<Animator>("Player/Žaidėjas");
            // The default theme: gravity -9.81 and a moveDuration of 2.5.
            Assert.Equal(-9.81f, Physics.gravity.y, 3);
            Assert.Equal(2.5f, mover.moveDuration, 3);
            run.Do("key down", "wait 18");
            // After 18 s stages 1 and 2 of DefaultM are both active; 8 s later DefaultM is off and
            // DesertM is on.
            Assert.True(run.Find("Maps/DefaultM/stage1").activeSelf && run.Find("Maps/DefaultM/stage2").activeSelf);
            run.Do("wait 8");
            Assert.False(run.Find("Maps/DefaultM").activeSelf);
            Assert.True(run.Find("Maps/DesertM").activeSelf);
            // DesertM sets gravity one lower, shortens moveDuration by 0.1, raises the animator
            // speed to 1.1, and swaps the ground material and the rock particle colour.
            Assert.Equal(-10.81f, Physics.gravity.y, 3);
            Assert.Equal(2.4f, mover.moveDuration, 3);
            Assert.Equal(1.1f, character.speed, 3);
            Assert.Equal("Desert ground", run.Find<Collider>("Vidinis").material.name);
            Assert.Equal(new Color(1f, 0.1f, 0.2f), run.Find<ParticleSystem>("Rock_3/Particle System").main.startColor.color);
            // Disabling DesertM restores each default, so a map's theme holds only while it is
            // enabled.
            run.Find("Maps/DesertM").SetActive(false);
            Assert.Equal(-9.81f, Physics.gravity.y, 3);
            Assert.Equal(2.5f, mover.moveDuration, 3);
            Assert.Equal(1f, character.speed, 3);
        }

        [Fact]
        public void OrderedStageSequencesWalkStagesThenLevels()
        {
            // Two map roots, ordered walk and no random start.
            var config = new GameModeConfiguration
            {
                startAtRandomLevel = false, startAtRandomStage = false, randomLevelSequence = false, randomStageSequence = false,
                orderedLevelSequence = true, orderedStageSequence = true, mapRoots = new GameObject[2]
            };
            var keys = Enumerable.Range(0, 9).Select(_ => string.Join("/", config.GetNextStageInSequence())).ToArray();
            // With four stages per level, the keys run 0/0 to 0/3, then 1/0 to 1/3, and the ninth
            // call wraps back to 0/0.
            Assert.Equal(new[] { "0/0", "0/1", "0/2", "0/3", "1/0", "1/1", "1/2", "1/3", "0/0" }, keys);

            var random = new GameModeConfiguration { mapRoots = new GameObject[3] };
            // Default flags with three roots pick at random, but each key stays below 3 for the
            // level and below 4 for the stage.
            Assert.All(Enumerable.Range(0, 20).Select(_ => random.GetNextStageInSequence()), k => Assert.True(k[0] < 3 && k[1] < 4));
        }
    }
}
