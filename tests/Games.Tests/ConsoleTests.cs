/*
 * Exercises the hub app's developer console and small UI components. Each test loads the hub
 * through Hub, which waits 1.5 seconds after loading, then feeds HostRun click, drag, wait and
 * console commands. The tests then check static game fields, PlayerPrefs, scene objects and the
 * text output the run accumulates. Some tests log in anonymously and open a game first, so the
 * console commands have that game's objects to act on.
 */
using System.IO;
using System.Linq;
using _Common;
using FallingDanger;
using Host.Scenes;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class ConsoleTests
    {
        static HostRun Hub() { return new HostRun(HubScenes.App).Do("wait 1.5"); }

        [Fact]
        public void AddCurrencyAddsToEveryGamesCurrency()
        {
            // One AddCurrency command is expected to leave six separate stores at 9999: two static
            // fields, a singleton's coin count and three PlayerPrefs keys.
            Hub().Do("console AddCurrency");
            Assert.Equal(9999, GoldScript.gold);
            Assert.Equal(9999, PlayerPrefs.GetInt("Diamond"));
            Assert.Equal(9999, KingPyramid.Attributes.gems);
            Assert.Equal(9999, CookieBlast.GameData.instance.GetPlayerCoin());
            Assert.Equal(9999, PlayerPrefs.GetInt("ArcadeBasketball.coins"));
            Assert.Equal(9999, PlayerPrefs.GetInt("Get45.erases"));
        }

        [Fact]
        public void GodModeKeepsTheFallingDangerPlayerAliveUntilItIsTurnedOff()
        {
            var run = Hub().Do("click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/Games/FallingDanger", "wait 1", "console GodMode true");
            Assert.False(run.Find<Collider>("Player").enabled);
            // With the collider disabled, holding down for six seconds must not kill the player,
            // and turning the mode off must re-enable the collider.
            run.Do("key down", "wait 6");
            Assert.False(run.Find<JudejimasMobile>("Player").dead);
            run.Do("console GodMode false");
            Assert.True(run.Find<Collider>("Player").enabled);
        }

        [Fact]
        public void ConsoleCommandsResetPurgeSwitchTheCdnLogOutAndTryFacebook()
        {
            // Opening ISawZombie and then returning to the app scene fills the bundle cache, so
            // PurgeCache has files to remove.
            var run = Hub().Do("click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/Games/ISawZombie", "wait 1", "scene " + HubScenes.App, "wait 1.5");
            var cache = Path.Combine(Application.persistentDataPath, "bundles");
            Assert.NotEmpty(Directory.GetFiles(cache, "__data", SearchOption.AllDirectories));
            run.Do("console PurgeCache");
            // The check passes if the cache folder was deleted or if it no longer holds any __data
            // files.
            Assert.Empty(Directory.Exists(cache) ? Directory.GetFiles(cache, "__data", SearchOption.AllDirectories) : new string[0]);
            run.Do("console UsesCDN false");
            Assert.False(HostRun.App<ToyboxSettings>().thruCdn);
            run.Do("console ResetPlayerPrefs");
            Assert.Empty(PlayerPrefs.All);
            run.Do("console TestFacebookLoginFlow", "wait 0.1", "click FacebookLoginDialog/Continue", "wait 0.2");
            Assert.Contains("log: Facebook Login successful.", run.Output.ToString().Replace("Token hash code", "\n"));
            run.Do("console Logout", "wait 0.5");
            Assert.False(PlayFabClientAPI.IsClientLoggedIn());
            Assert.Contains("log: Signout detected, reloading app", run.Output.ToString());
            // Both bad commands are checked against the same output, which keeps every earlier
            // line of the run.
            run.Do("console GodMode maybe", "console Nope");
            Assert.Contains("Invalid value for godMode: maybe (expected Boolean)", run.Output.ToString());
            Assert.Contains("Unknown command: Nope", run.Output.ToString());
        }

        [Fact]
        public void TheHubsSmallComponentsDoTheirJobs()
        {
            // Dragging Pages up by 100 shows the bottom page, and dragging back down shows the top
            // page again.
            var run = Hub().Do("drag Pages 0 100 0.1", "wait 0.3");
            Assert.True(run.Shown("BottomPage"));
            Assert.False(run.Shown("TopPage"));
            run.Do("drag Pages 0 -100 0.1", "wait 0.3");
            Assert.True(run.Shown("TopPage"));

            var scroll = run.Find<ScrollRect>("ScrollArea");
            run.Do("drag ScrollArea 0 640 0.1");
            // A 640 pixel drag is expected to scroll the list halfway. ResetScroll, which is
            // reached after anonymous login, returns it to 1, the top.
            Assert.Equal(0.5f, scroll.verticalNormalizedPosition, 3);
            run.Do("click Canvas/Auth/Anonymous", "wait 0.2", "click ResetScroll", "wait 0.1");
            Assert.Equal(1f, scroll.verticalNormalizedPosition);

            run.Do("click Selector/objSel1");
            Assert.Equal("Option1", run.Find<Text>("SelectedOption").text);
            // The selected option's image turns green, and choosing another option returns it to
            // white.
            Assert.Equal(Color.green, run.Find<Image>("Selector/objSel1").color);
            run.Do("click Selector/objSel0");
            Assert.Equal("Option0", run.Find<Text>("SelectedOption").text);
            Assert.Equal(Color.white, run.Find<Image>("Selector/objSel1").color);

            run.Do("click ToggleGroup");
            Assert.False(run.Shown("GroupPanel"));
            run.Do("click ToggleGroup");
            Assert.True(run.Shown("GroupPanel"));
            // Two ToggleGroup clicks hide the panel and then show it again, and the screen must
            // stay in portrait.
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

            run.Do("drag MusicVolume -288 0 0.1");
            // Dragging the volume slider 288 pixels left is expected to set the listener volume to
            // 0.6. Opening settings afterwards must stop the splash sound.
            Assert.Equal(0.6f, AudioListener.volume, 3);
            run.Do("click PlaySplash");
            Assert.True(run.Find<AnimationSounds>("Audio").splash.isPlaying);
            run.Do("click Canvas/Home/OpenSettings");
            Assert.False(run.Find<AnimationSounds>("Audio").splash.isPlaying);
            run.Do("wait 2.1");
            // After 2.1 seconds, exactly one of the three hazard animators must report its trigger
            // set; Single fails when none or more than one does.
            Assert.Single(Enumerable.Range(0, 3).Where(i => run.Find<Animator>("Hazard" + i).HostState().Contains("Trigger=trigger")));
        }
    }
}
