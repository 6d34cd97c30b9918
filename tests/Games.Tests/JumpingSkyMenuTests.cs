/*
 * Opens JumpingSky menu, shop and ranking scenes in HostRun, optionally seeded with PlayerPrefs
 * from a JSON string, and checks navigation, settings, house ads, purchases and the leaderboard.
 * Open waits half a second for the scene, Active reads the active scene's name and Toast reads the
 * toast label. Some runs pass a setup callback that seeds prefs, sets environment variables or
 * posts to the score server before the scene shows anything. Runs that share a DataFolder check
 * that settings survive a restart.
 */
using System.Linq;
using AppStore;
using Host.Scenes;
using ScoreServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class JumpingSkyMenuTests
    {
        /// <summary>
        /// prefs is JSON that HostRun.Prefs turns into a setup callback; null means no seeding.
        /// </summary>
        static HostRun Open(string scene, string prefs = null) { return new HostRun(scene, prefs == null ? null : HostRun.Prefs(prefs)).Do("wait 0.5"); }
        static string Active { get { return SceneManager.GetActiveScene().name; } }
        static string Toast(HostRun run) { return run.Find<UILabel>("Toast/msg").text; }

        [Fact]
        public void TheMenuLeadsToPlayRankingShopAndItsSettings()
        {
            var run = Open(JumpingSkyScenes.Menu);
            run.Do("click Settings");
            Assert.True(run.Find("SettingMenu").activeSelf);
            run.Do("click Settings");
            Assert.False(run.Find("SettingMenu").activeSelf);
            run.Do("click Play", "wait 0.1");
            Assert.Equal(JumpingSkyScenes.Play, Active);
            // Let runs the lambda on the run, so a fresh menu can be opened and clicked and its
            // scene checked in one expression.
            Assert.Equal(JumpingSkyScenes.Ranking, Open(JumpingSkyScenes.Menu).Do("click Ranking", "wait 0.1").Let(_ => Active));
            var shop = Open(JumpingSkyScenes.Menu).Do("click Shop", "wait 0.1");
            Assert.Equal(JumpingSkyScenes.Shop, Active);
            Assert.Equal(JumpingSkyScenes.Menu, shop.Do("click Back", "wait 0.1").Let(_ => Active));
        }

        [Fact]
        public void SoundAndVibrateSwitchAndAreKept()
        {
            // Vibrate alone leaves the volume at full; only Sound mutes it.
            var run = Open(JumpingSkyScenes.Menu).Do("click Settings", "click Vibrate");
            Assert.Equal(1f, AudioListener.volume);
            run.Do("click Sound");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("sound 2", run.Find<UISprite>("Sound").spriteName);
            Assert.Equal("vibrate 2", run.Find<UISprite>("Vibrate").spriteName);
            run.Do("quit");
            // The same DataFolder makes the saved prefs set the sprites and the volume at start.
            var again = new HostRun(JumpingSkyScenes.Menu, null, run.DataFolder).Do("wait 0.1");
            Assert.Equal(0, PlayerPrefs.GetInt("soundOn"));
            Assert.Equal("sound 2", again.Find<UISprite>("Sound").spriteName);
            Assert.Equal("vibrate 2", again.Find<UISprite>("Vibrate").spriteName);
            again.Do("click Settings", "click Vibrate");
            // Vibrate in the new run leaves the muted volume as it is.
            Assert.Equal(0f, AudioListener.volume);
        }

        [Fact]
        public void TheHouseAdTheNewVersionNoticeAndTheRatePromptShowAsTheMenuOpens()
        {
            // A three-byte temporary file serves as the ad image and is compared byte for byte
            // below.
            var image = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            System.Action<string> news = data =>
            {
                System.Environment.SetEnvironmentVariable("SCORE_SERVER_LATEST_VERSION", "2.0");
                System.Environment.SetEnvironmentVariable("SCORE_SERVER_AD_IMAGE", image);
                System.Environment.SetEnvironmentVariable("SCORE_SERVER_AD_LINK", "https://store.example/ad");
            };
            // news runs as setup, so the ad and the latest version are already set when the menu
            // opens.
            var run = new HostRun(JumpingSkyScenes.Menu, news).Do("wait 0.5");
            Assert.True(run.Find("DialogAd").activeSelf);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((Texture2D)run.Find<UITexture>("DialogAd/Texture").mainTexture).data);
            run.Do("click DialogAd/Open");
            Assert.Contains("https://store.example/ad", Application.OpenedUrls);

            // After a game, the menu opens again and again: each opening may bring the notice or the prompt.
            run.Do("click Play", "wait 0.2", "click GameOverGroup/Home", "wait 0.2");
            bool version = false; int prompts = 0;
            // At most 40 reopenings, ending early once the version notice has been seen and two
            // rate prompts handled.
            for (int i = 0; i < 40 && !(version && prompts == 2); i++)
            {
                run.Do("click Shop", "wait 0.3", "click Back", "wait 0.5");
                version |= run.Find("DialogVersion").activeSelf;
                // prompts++ == 0 holds only for the first prompt, which is put off with Later; the
                // second is answered with Rate, after which rategame is 1 and a jumpingsky address
                // has been opened.
                if (run.Find("DialogRate").activeSelf) run.Do(prompts++ == 0 ? "click DialogRate/Later" : "click DialogRate/Rate", "wait 0.3");
            }
            Assert.True(version);
            Assert.Equal(2, prompts);
            Assert.Equal(1, PlayerPrefs.GetInt("rategame"));
            Assert.Contains(Application.OpenedUrls, u => u.Contains("jumpingsky"));

            // With the same ad setup plus remove_ads seeded, no dialog shows and the log has no ad
            // request.
            var noAds = new HostRun(JumpingSkyScenes.Menu, data => { news(data); HostRun.Prefs("{\"ints\": {\"remove_ads\": 1}}")(data); }).Do("wait 0.5");
            Assert.False(noAds.Find("DialogAd").activeSelf);
            Assert.DoesNotContain("get ad", noAds.Output.ToString());
        }

        [Fact]
        public void RemovingAdsFailsUnpaidAndWorksWhenTheStoreIsPaid()
        {
            // Buying before the store is paid leaves remove_ads at 0, and Restore keeps the button
            // shown.
            var run = Open(JumpingSkyScenes.Menu).Do("click Settings", "click RemoveAd", "click DialogRemoveAd/Buy", "wait 0.2");
            Assert.Equal(0, PlayerPrefs.GetInt("remove_ads"));
            run.Do("click Restore", "wait 0.2");
            Assert.True(run.Find("RemoveAd").activeSelf);
            // PayForTest makes the store accept the remove-ads product on the next buy.
            StoreBilling.PayForTest(InAppPurchase.RemoveAdsProduct);
            run.Do("click DialogRemoveAd/Buy", "wait 0.2");
            Assert.Equal(1, PlayerPrefs.GetInt("remove_ads"));
            Assert.Equal("Remove Ad Success!", Toast(run));
            run.Do("click Restore", "wait 0.2");
            Assert.False(run.Find("RemoveAd").activeSelf);
        }

        [Fact]
        public void TheShopCentresSelectsBuysAndRefusesWithoutDiamonds()
        {
            var run = Open(JumpingSkyScenes.Shop, "{\"ints\": {\"Diamond\": 700}}");
            Assert.Equal("Lion", run.Find<UICenterOnChild>("Grid").centeredObject.name);
            run.Do("click Grid/Rabbit", "wait 0.1");
            Assert.True(run.Find("Board").activeSelf);
            Assert.Equal("500", run.Find<UILabel>("Board/price").text);
            run.Do("click Board/Buy");
            // 700 minus the price of 500 leaves 200; the rabbit is unlocked and selected as
            // character 2.
            Assert.Equal(200, PlayerPrefs.GetInt("Diamond"));
            Assert.Equal(1, PlayerPrefs.GetInt("isUnlockRabit"));
            Assert.Equal(2, PlayerPrefs.GetInt("CharacterID"));
            run.Do("click Grid/Deer", "wait 0.1", "click Board/Buy");
            // The deer is refused with 200 diamonds: a toast, the purchase dialog, and the balance
            // unchanged.
            Assert.Equal("Not Enough Diamonds", Toast(run));
            Assert.True(run.Find("DialogPurchase").activeSelf);
            Assert.Equal(200, PlayerPrefs.GetInt("Diamond"));
            run.Do("click DialogPurchase/BuyPack", "wait 0.2");
            // BuyPack on an unpaid store adds nothing.
            Assert.Equal(200, PlayerPrefs.GetInt("Diamond"));
            run.Do("click Grid/Lion", "wait 0.1");
            // Selecting the Lion, which starts centred, sets character 0.
            Assert.Equal(0, PlayerPrefs.GetInt("CharacterID"));
        }

        [Fact]
        public void TheLeaderboardShowsTheTopTenTheRankAndTakesANameAndTheBestScore()
        {
            var run = new HostRun(JumpingSkyScenes.Ranking, HostRun.Prefs("{\"ints\": {\"HighScore\": 7}, \"strings\": {\"tmpplayername\": \"User1\"}}"));
            run.Do("wait 2");
            // The seeded best of 7 under the temporary name is the only row and ranks first.
            Assert.Equal(new[] { "1 User1" }, Rows(run));
            Assert.Equal("1. User1", run.Find<UILabel>("PlayerName").text);

            // Tick submits the typed name, saves it as playername and hides itself.
            run.Do("type InputName bob", "click Tick", "wait 1");
            Assert.Equal("bob", PlayerPrefs.GetString("playername"));
            Assert.False(run.Find("Tick").activeSelf);

            // The setup posts a name with a score of 9 before the scene loads, so it ranks above
            // this run's 3.
            var other = new HostRun(JumpingSkyScenes.Ranking, data =>
            {
                HostRun.Prefs("{\"ints\": {\"HighScore\": 3}, \"strings\": {\"tmpplayername\": \"User2\"}}")(data);
                var client = new System.Net.Http.HttpClient();
                client.PostAsync(ScoreServerStandIn.BaseUrl + "name?name=bob", null).Wait();
                client.PostAsync(ScoreServerStandIn.BaseUrl + "score?name=bob&score=9", null).Wait();
            });
            other.Do("wait 1");
            Assert.Equal(new[] { "1 bob", "2 User2" }, Rows(other));
            other.Do("type InputName bob", "click Tick", "wait 1");
            // Taking a name already held fails with a toast, and no name is saved.
            Assert.Equal("Set user name fail", Toast(other));
            Assert.Equal("", PlayerPrefs.GetString("playername"));
        }

        static string[] Rows(HostRun run)
        {
            // One string for each Grid child: its rank text, a space, then its player text.
            return run.Find("Grid").transform.Cast<Transform>().Select(r => r.Find("rankText").GetComponent<UILabel>().text + " " + r.Find("playerText").GetComponent<UILabel>().text).ToArray();
        }
    }

    static class Fluent
    {
        /// <summary>
        /// Applies f to the run and returns the result, so a check can follow a Do chain in one
        /// expression.
        /// </summary>
        public static T Let<T>(this HostRun run, System.Func<HostRun, T> f) { return f(run); }
    }
}
