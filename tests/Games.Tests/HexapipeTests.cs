/*
 * Plays Hexapipe inside the hub. Each session signs in, opens the game from the home screen and
 * waits at its menu. Saved ints are written before start to set sound, purchases, intro state and
 * level progress. The tests then cover the menu, intro, sections, level picker, tile puzzles, move
 * and time limits, and tutorial dialogs, through clicks, waits, UI texts and PlayerPrefs.
 */
using System.Collections.Generic;
using AppStore;
using Hexapipe;
using Host.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class HexapipeTests
    {
        /// <summary>The hub, signed in, with Hexapipe loaded from its bundles at its menu.</summary>
        static HostRun Game(string ints = "")
        {
            // ints is a fragment spliced inside the braces, e.g. "\"soundOn\": 0"; empty gives
            // {"ints": {}}.
            return new HostRun(HubScenes.App, HostRun.Prefs("{\"ints\": {" + ints + "}}"))
                .Do("wait 1.5", "click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/Games/Hexapipe", "wait 1.5");
        }

        /// <summary>Level n of the section, chosen on the level picker (its progress key saved).</summary>
        static HostRun Level(int section, int n, string ints = "")
        {
            // Unlocks level n by saving level n-1 as done; for section 1, level 4 this gives
            // "\"level1_3\": 1, \"sectionID\": 1". Level 1 needs no key.
            var key = n > 1 ? "\"level" + section + "_" + (n - 1) + "\": 1, " : "";
            // Jumps straight to the level picker and clicks cell n-1, since the grid counts from
            // 0.
            return Game(key + "\"sectionID\": " + section + (ints == "" ? "" : ", " + ints))
                .Do("scene " + HexapipeScenes.Levels, "wait 0.1", "click Grid[" + (n - 1) + "]", "wait 0.2");
        }

        static string Active { get { return SceneManager.GetActiveScene().name; } }
        static string Text(HostRun run, string spec) { return run.Find<UILabel>(spec).text; }

        [Fact]
        public void TheMenuPlaysBuysRestoresAndKeepsTheSound()
        {
            var run = Game("\"soundOn\": 0");
            Assert.Equal(HexapipeScenes.Menu, Active);
            // A saved soundOn of 0 mutes the listener as the game starts.
            Assert.Equal(0f, AudioListener.volume);
            // Buying before any payment only shows the restore toast; once PayForTest pays, Buy
            // succeeds and hides the RemoveAds button.
            run.Do("click RemoveAds", "wait 0.3", "click DialogRemoveAds/Buy", "wait 0.1");
            Assert.Equal("Click to Restore Purchases", Text(run, "Toast/msg"));
            StoreBilling.PayForTest(InAppPurchase.RemoveAdsProduct);
            run.Do("click DialogRemoveAds/Buy", "wait 0.1");
            Assert.Equal("Purchase Successful!", Text(run, "Toast/msg"));
            Assert.False(run.Find("RemoveAds").activeSelf);
            run.Do("click Restore", "wait 0.1");
            Assert.Equal("Restore Successful!", Text(run, "Toast/msg"));
            Assert.Equal(1, PlayerPrefs.GetInt("remove_ads"));

            // Play leads to the intro until introScenePlayed is saved, and to the level picker
            // after.
            run.Do("click Play", "wait 0.1");
            Assert.Equal(HexapipeScenes.Intro, Active);
            Assert.Equal(HexapipeScenes.Levels, Game("\"introScenePlayed\": 1").Do("click Play", "wait 0.1").Let(_ => Active));
            Assert.Equal(HexapipeScenes.Sections, Game().Do("click Sections", "wait 0.1").Let(_ => Active));
            Assert.Equal("Level 1 - 1", Text(Game().Do("click Demo", "wait 0.2"), "CurrentLevel"));
        }

        [Fact]
        public void TheIntroRunsToItsEndAndIsSavedAsPlayed()
        {
            // After 36 s of intro the ChangeScene object is off.
            var run = Game().Do("click Play", "wait 36");
            Assert.False(run.Find("Intro/ChangeScene").activeSelf);
            var water = new List<string>();
            for (int i = 0; i < 40; i++)
            {
                var name = run.Do("wait 0.1").Find<UISprite>("Water").spriteName;
                // Records a sprite name only when it changes, so the list reads as the order of
                // water frames: empty, then n1 to n8.
                if (water.Count == 0 || water[water.Count - 1] != name) water.Add(name);
            }
            Assert.Equal(new[] { "", "n1", "n2", "n3", "n4", "n5", "n6", "n7", "n8" }, water);
            run.Do("wait 3");
            Assert.Equal(HexapipeScenes.Levels, Active);
            // 3 s later the picker opens and the intro is saved as played.
            Assert.Equal(1, PlayerPrefs.GetInt(Constant.INTRO_SCENE_PLAYED));
        }

        [Fact]
        public void LockedSectionsSayWhyTheBoughtOneStaysUnpaidAndTheSoundSwitches()
        {
            var run = Game().Do("click Sections", "wait 0.3", "click Section2");
            // Section 2 needs level 1-30, and section 3 needs level 2-30.
            Assert.Equal("Complete Level 1-30 First!", Text(run, "Toast/msg"));
            run.Do("click Section3");
            Assert.Equal("Complete Level 2-30 First!", Text(run, "Toast/msg"));
            run.Do("click Section4", "wait 0.3");
            Assert.Equal("Fire Island = 0,99$", Text(run, "DialogPurchase/price"));
            run.Do("click DialogPurchase/Buy", "wait 0.1");
            // Buying section 4 without payment only toasts, and BUY_SECTION_4 stays 0.
            Assert.Equal("Restore purchased item at Menu", Text(run, "Toast/msg"));
            Assert.Equal(0, PlayerPrefs.GetInt(Constant.BUY_SECTION_4));
            // The sound toggle saves soundOn as 0 and swaps the button sprite.
            run.Do("click Sound");
            Assert.Equal(0, PlayerPrefs.GetInt("soundOn"));
            Assert.Equal("button-sound-2", run.Find<UISprite>("Sound").spriteName);
            run.Do("click Section1", "wait 0.1");
            Assert.Equal(HexapipeScenes.Levels, Active);
            Assert.Equal(1, PlayerPrefs.GetInt(Constant.SECTION_ID));
        }

        [Fact]
        public void TheLevelPickerLocksBySavedProgressAndMovesToTheNextSection()
        {
            var run = Game("\"level1_1\": 1, \"buySection2\": 1").Do("click Sections", "wait 0.3", "click Section1", "wait 0.1");
            // With level1_1 saved, cell 1 is unlocked and cell 2 still locked, and clicking the
            // locked cell leaves the picker open.
            Assert.Equal(30, run.Find("Grid").transform.childCount);
            Assert.False(run.Find("Grid[1]").transform.Find("disable").gameObject.activeSelf);
            Assert.True(run.Find("Grid[2]").transform.Find("disable").gameObject.activeSelf);
            run.Do("click Grid[2]", "wait 0.1");
            Assert.Equal(HexapipeScenes.Levels, Active);
            // The bought section 2 opens with its own background; a second NextSection keeps
            // section 2.
            run.Do("click NextSection", "wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt(Constant.SECTION_ID));
            Assert.Equal("section-bg-2", run.Find<UITexture>("Background").mainTexture.name);
            run.Do("click NextSection", "wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt(Constant.SECTION_ID));
            run.Do("click Grid[0]", "wait 0.2");
            Assert.Equal("Level 2 - 1", Text(run, "CurrentLevel"));
        }

        [Fact]
        public void TurningTheRightTileWatersTheSproutAndUnlocksTheNextLevel()
        {
            var run = Level(1, 1);
            // Level 1-1 starts with a dry sprout at Board[12].
            Assert.Equal("sprout-dry", run.Find<UISprite>("Board[12]").spriteName);
            run.Do("click Board[12]", "wait 0.1", "click Board[12]", "wait 0.1");
            Assert.False(run.Find("DialogComplete").activeSelf);
            run.Do("click Board[7]", "wait 0.1");
            Assert.False(run.Find("DialogComplete").activeSelf);
            // Only after six turns of Board[12] in all, plus one of Board[7], is the sprout
            // watered and the level saved as done.
            run.Do("click Board[12]", "click Board[12]", "click Board[12]", "click Board[12]", "wait 0.1");
            Assert.Equal("sprout-fresh", run.Find<UISprite>("Board[12]").spriteName);
            Assert.Equal("1 - 1", Text(run, "DialogComplete/level"));
            Assert.Equal(1, PlayerPrefs.GetInt("level1_1"));
            // Once the level is done, turning a tile no longer changes the sprout.
            run.Do("click Board[7]", "wait 0.1");
            Assert.Equal("sprout-fresh", run.Find<UISprite>("Board[12]").spriteName);

            run.Do("click DialogComplete/Next", "wait 0.2");
            Assert.Equal("Level 1 - 2", Text(run, "CurrentLevel"));
            // Pause, then Home, returns to the menu.
            run.Do("click Pause", "click DialogPause/Home", "wait 0.1");
            Assert.Equal(HexapipeScenes.Menu, Active);
        }

        [Fact]
        public void PollutionSpreadsUntilAPurifierOfItsColourCleansIt()
        {
            var run = Level(1, 4);
            // In level 1-4, Board[12] carries pollution 2 while Board[9] is clean but dry.
            Assert.Equal(2, run.Find<Soil>("Board[12]").polutionID);
            Assert.Equal(0, run.Find<Soil>("Board[9]").polutionID);
            Assert.False(run.Find<Soil>("Board[9]").HasWater);
            // One turn of Board[17] waters Board[4], clears Board[17]'s pollution and freshens
            // Board[9], completing the level.
            run.Do("click Board[17]", "wait 0.1");
            Assert.True(run.Find<Soil>("Board[4]").HasWater);
            Assert.Equal(0, run.Find<Soil>("Board[17]").polutionID);
            Assert.Equal("sprout-fresh", run.Find<UISprite>("Board[9]").spriteName);
            Assert.True(run.Find("DialogComplete").activeSelf);
        }

        [Fact]
        public void MovesAndTimeRunOutIntoGameOverAndPauseHoldsTheClock()
        {
            var run = Level(1, 2);
            // Level 1-2 allows 2 moves; using both ends the game.
            Assert.Equal("Moves: 2", Text(run, "Limit"));
            run.Do("click Board[12]", "click Board[7]", "wait 0.3");
            Assert.Equal("Moves: 0", Text(run, "Limit"));
            Assert.True(run.Find("DialogGameOver").activeSelf);

            run = Level(1, 3).Do("wait 3.05");
            // Level 1-3 starts at 10 s: after 3.05 s it shows 7 s, and 5 s of pause leave it
            // unchanged.
            Assert.Equal("Time: 7s", Text(run, "Limit"));
            run.Do("click Pause", "wait 5");
            Assert.Equal("Time: 7s", Text(run, "Limit"));
            // After resuming, 7.2 s is enough to run the clock out and show game over.
            run.Do("click DialogPause/Resume", "wait 7.2");
            Assert.True(run.Find("DialogGameOver").activeSelf);
            run.Do("click DialogGameOver/Levels", "wait 0.1");
            Assert.Equal(HexapipeScenes.Levels, Active);
        }

        [Fact]
        public void TutorialsAndNotesShowOnTheirLevels()
        {
            // Level 1-19 opens its tutorial dialog, and level 1-12 shows the limited-rotations
            // note.
            Assert.True(Level(1, 19).Find("DialogTutorial/Level1-19Tutorial").activeSelf);
            Assert.Equal("You have limited rotations", Text(Level(1, 12), "DialogNewFunction/Text"));
            var timed = Level(1, 17).Do("wait 2");
            // The timer holds at 10 s while the note is open and starts only after Close, showing
            // 8 s 2.05 s later.
            Assert.Equal("Time: 10s", Text(timed, "Limit"));
            timed.Do("click DialogNewFunction/Close", "wait 2.05");
            Assert.Equal("Time: 8s", Text(timed, "Limit"));
        }
    }
}
