/*
 * Checks the FallingDanger shop and menus in the Play scene: map preview arrows, map purchases and
 * selection, the skin wardrobe and the level panels. Play seeds PlayerPrefs integers through a
 * JSON document. Restart quits the run and starts another on the same data folder, so a test can
 * check what was kept. Gold is read, and sometimes set, directly through the static
 * GoldScript.gold. Unlocks are judged by which buttons, images and objects end up enabled or
 * active.
 */
using System.Linq;
using FallingDanger;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class FallingDangerShopTests
    {
        /// <summary>
        /// The ints argument is spliced raw into the JSON, so callers pass already quoted pairs
        /// such as "goldPref": 60. The default gives an empty ints object.
        /// </summary>
        static HostRun Play(string ints = "") { return new HostRun(FallingDangerScenes.Play, HostRun.Prefs("{\"ints\": {" + ints + "}}")).Do("wait 0.1"); }
        /// <summary>
        /// The new run gets no prefs but reuses the old run's DataFolder, so it loads whatever the
        /// first run saved.
        /// </summary>
        static HostRun Restart(HostRun run) { run.Do("quit"); return new HostRun(FallingDangerScenes.Play, null, run.DataFolder).Do("wait 0.1"); }

        /// <summary>
        /// The tests expect MapRight to step through the previews in exactly this order.
        /// </summary>
        static readonly string[] Maps = { "Default", "Desert", "Winter", "Swamp", "Island", "Spooky", "Heaven", "Space" };

        /// <summary>
        /// Single also checks that exactly one preview is active; it throws if none or several are.
        /// </summary>
        static string ShownMap(HostRun run) { return Maps.Single(m => run.Find("Dead/Maps/" + m).activeSelf); }

        [Fact]
        public void MapArrowsShowOnePreviewInOrderAndHideAtTheEnds()
        {
            var run = Play();
            Assert.Equal("Default", ShownMap(run));
            Assert.False(run.Find<Image>("MapLeft").enabled);
            // ToArray forces the lazy Select, so each step records the shown map before clicking
            // right. The eighth click, at Space, leaves MapRight hidden, and two left clicks then
            // land on Spooky.
            var seen = Enumerable.Range(0, 8).Select(_ => { var m = ShownMap(run); run.Do("click MapRight"); return m; }).ToArray();
            Assert.Equal(Maps, seen);
            Assert.False(run.Find<Image>("MapRight").enabled);
            run.Do("click MapLeft", "click MapLeft");
            Assert.Equal("Spooky", ShownMap(run));
        }

        [Fact]
        public void BuyingAMapTakesItsPriceUnlocksItAndIsKept()
        {
            // Desert is one step right. Starting at 60 gold and ending at 35 means a price of 25,
            // which must show in both gold labels, and the price tag must be hidden.
            var run = Play("\"goldPref\": 60").Do("click MapRight", "click Desert100/Buy");
            Assert.Equal(35, GoldScript.gold);
            Assert.Equal("35", run.Find<Text>("goldText").text);
            Assert.Equal("35", run.Find<Text>("goldTextEnd").text);
            Assert.True(run.Find<Button>("Dead/Maps/Desert").enabled);
            Assert.False(run.Find<Image>("Desert100").enabled);
            run = Restart(run);
            // The reloaded run must show the same gold and the same unlock from the shared data
            // folder.
            Assert.Equal(35, GoldScript.gold);
            Assert.True(run.Find<Button>("Dead/Maps/Desert").enabled);
            Assert.False(run.Find<Image>("Desert100").enabled);
        }

        [Fact]
        public void EachMapCostsItsPriceAndTooLittleGoldChangesNothing()
        {
            var run = Play().Do("click MapRight");
            // The first click moves to Desert and each loop pass clicks right once more, so the
            // pairs must follow Maps from Winter onward. Every buy button is named after the map
            // plus 100, whatever its price.
            var prices = new[] { ("Winter", 50), ("Swamp", 100), ("Island", 250), ("Spooky", 100), ("Heaven", 1000), ("Space", 2000) };
            foreach (var (map, price) in prices)
            {
                run.Do("click MapRight");
                // One gold below the price must leave both the gold and the lock unchanged;
                // exactly the price must spend all of it.
                GoldScript.gold = price - 1;
                run.Do("click " + map + "100/Buy");
                Assert.Equal(price - 1, GoldScript.gold);
                Assert.False(run.Find<Button>("Dead/Maps/" + map).enabled);
                GoldScript.gold = price;
                run.Do("click " + map + "100/Buy");
                Assert.Equal(0, GoldScript.gold);
                Assert.True(run.Find<Button>("Dead/Maps/" + map).enabled);
            }
        }

        [Fact]
        public void SelectingAMapSavesItsNumberAfterTheDelay()
        {
            // MapChange appears at once, but mapPref stays 0 until the 0.4 second wait. Desert,
            // index 1 in Maps, is saved as 2, and a new run reads it back into
            // MapPasirinkimas.map.
            var run = Play("\"dip\": 1").Do("click MapRight", "click Dead/Maps/Desert");
            Assert.True(run.Find("MapChange").activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("mapPref"));
            run.Do("wait 0.4");
            Assert.Equal(2, PlayerPrefs.GetInt("mapPref"));
            Restart(run);
            Assert.Equal(2, MapPasirinkimas.map);
        }

        [Fact]
        public void SkinsUnlockInTheirChainAndTheWornOneIsShownAndKept()
        {
            // Two right steps reach the rocker page, which stays locked until the beach skin is
            // bought. After both skins are bought, 25 of the 100 gold remains, and the Spooky50
            // click must not spend any of it.
            var run = Play("\"goldPref\": 100").Do("click OpenWardrobe", "click SkinRight", "click SkinRight", "wait 0.1");
            Assert.True(run.Find("rockers").activeSelf);
            Assert.Equal("PURCHASE PREVIOUS FIRST", run.Find<Text>("RockerB/Status").text);
            Assert.False(run.Find("Rocker50").activeSelf);
            run.Do("click SkinLeft", "wait 0.1", "click Beach50", "click SkinRight", "wait 0.1");
            Assert.True(run.Find("Rocker50").activeSelf);
            run.Do("click Rocker50", "wait 0.1");
            Assert.Equal(25, GoldScript.gold);
            Assert.Equal("TAP CHARACTER TO SELECT", run.Find<Text>("RockerB/Status").text);
            run.Do("click SkinRight", "wait 0.1", "click Spooky50");
            Assert.Equal(25, GoldScript.gold);
            run.Do("click SkinLeft", "wait 0.1", "click RockerB", "wait 0.1");
            // Exactly one of the six skin objects under the player must be active. After a
            // restart, skinPref holds 3 and the rocker skin is still worn.
            var worn = new[] { "defaultss", "beachss", "rockerss", "spookyss", "angelss", "astronautss" }.Where(s => run.Find("Player/Žaidėjas/" + s).activeSelf);
            Assert.Equal(new[] { "rockerss" }, worn);
            run = Restart(run);
            Assert.Equal(3, PlayerPrefs.GetInt("skinPref"));
            Assert.True(run.Find("Player/Žaidėjas/rockerss").activeSelf);
            Assert.False(run.Find("Player/Žaidėjas/defaultss").activeSelf);
        }

        [Fact]
        public void MenuPanelsSwitchTheWardrobeTheLevelDisplayAndTheLevelPrompt()
        {
            var run = Play().Do("click OpenWardrobe", "click ExitWardrobe");
            Assert.True(run.Find("Dead").activeSelf);
            Assert.False(run.Find("Wardrobe").activeSelf);

            Assert.True(run.Find("LvlD").activeSelf);
            // Each click flips lvlPref, first to 1 and then back to 0, after a 0.4 second wait,
            // and swaps which of LvlD and LvlE is shown.
            run.Do("click LvlD", "wait 0.4");
            Assert.Equal(1, PlayerPrefs.GetInt("lvlPref"));
            Assert.True(run.Find("LvlE").activeSelf);
            Assert.False(run.Find("LvlD").activeSelf);
            run.Do("click LvlE", "wait 0.4");
            Assert.Equal(0, PlayerPrefs.GetInt("lvlPref"));
            Assert.True(run.Find("LvlD").activeSelf);
            Assert.True(run.Find("stageTitle").activeSelf);

            // Opening the level choices hides the swipe hint and disables the LevelChanger text.
            // ExitLevel restores the text, and the player's movement component must still be
            // enabled.
            run.Do("click LevelChanger");
            Assert.True(run.Find("LevelChoices").activeSelf);
            Assert.False(run.Find("SwipeHint").activeSelf);
            Assert.False(run.Find<Text>("LevelChanger").enabled);
            run.Do("click ExitLevel");
            Assert.False(run.Find("LevelChoices").activeSelf);
            Assert.True(run.Find<Text>("LevelChanger").enabled);
            Assert.True(run.Find<JudejimasMobile>("Player").enabled);
        }
    }
}
