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
            Assert.Equal(JumpingSkyScenes.Ranking, Open(JumpingSkyScenes.Menu).Do("click Ranking", "wait 0.1").Let(_ => Active));
            Assert.Equal(JumpingSkyScenes.Shop, Open(JumpingSkyScenes.Menu).Do("click Shop", "wait 0.1").Let(_ => Active));
        }

        [Fact]
        public void SoundAndVibrateSwitchAndAreKept()
        {
            var run = Open(JumpingSkyScenes.Menu).Do("click Settings", "click Vibrate");
            Assert.Equal(1f, AudioListener.volume);
            run.Do("click Sound");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("sound 2", run.Find<UISprite>("Sound").spriteName);
            Assert.Equal("vibrate 2", run.Find<UISprite>("Vibrate").spriteName);
            run.Do("quit");
            var again = new HostRun(JumpingSkyScenes.Menu, null, run.DataFolder).Do("wait 0.1");
            Assert.Equal(0, PlayerPrefs.GetInt("soundOn"));
            Assert.Equal("sound 2", again.Find<UISprite>("Sound").spriteName);
            Assert.Equal("vibrate 2", again.Find<UISprite>("Vibrate").spriteName);
            again.Do("click Settings", "click Vibrate");
            Assert.Equal(0f, AudioListener.volume);
        }

        [Fact]
        public void TheRatePromptTheNewVersionNoticeAndTheHouseAd()
        {
            var run = Open(JumpingSkyScenes.Menu);
            run.Find("DialogRate").SetActive(true);
            run.Do("click DialogRate/Later", "wait 0.3");
            Assert.False(run.Find("DialogRate").activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("rategame"));
            run.Find("DialogRate").SetActive(true);
            run.Do("click DialogRate/Rate", "wait 0.3");
            Assert.Equal(1, PlayerPrefs.GetInt("rategame"));
            Assert.Contains(Application.OpenedUrls, u => u.Contains("jumpingsky"));

            ScoreServerStandIn.LatestVersion = "2.0";
            ScoreServerStandIn.SetAd(new byte[] { 1, 2, 3 }, "https://store.example/ad");
            var menu = Object.FindObjectOfType<JumpingSky.MenuScript>();
            menu.StartCoroutine(ServerComunication.getGameVersion());
            menu.StartCoroutine(ServerComunication.getAds());
            run.Do("wait 0.5");
            Assert.True(run.Find("DialogVersion").activeSelf);
            Assert.True(run.Find("DialogAd").activeSelf);
            Assert.Equal("ad", run.Find<UITexture>("DialogAd/Texture").mainTexture.name);
            run.Do("click DialogAd/Open");
            Assert.Contains("https://store.example/ad", Application.OpenedUrls);

            ServerComunication.adTexture = null;
            var noAds = Open(JumpingSkyScenes.Menu, "{\"ints\": {\"remove_ads\": 1}}");
            Object.FindObjectOfType<JumpingSky.MenuScript>().SendMessage("openAds");
            noAds.Do("wait 0.5");
            Assert.False(noAds.Find("DialogAd").activeSelf);
        }

        [Fact]
        public void RemovingAdsFailsUnpaidAndWorksWhenTheStoreIsPaid()
        {
            var run = Open(JumpingSkyScenes.Menu).Do("click Settings", "click RemoveAd", "click DialogRemoveAd/Buy", "wait 0.2");
            Assert.Equal(0, PlayerPrefs.GetInt("remove_ads"));
            run.Do("click Restore", "wait 0.2");
            Assert.True(run.Find("RemoveAd").activeSelf);
            AppStoreStandIn.PayForTest(InAppPurchase.RemoveAdsProduct);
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
            Assert.Equal(200, PlayerPrefs.GetInt("Diamond"));
            Assert.Equal(1, PlayerPrefs.GetInt("isUnlockRabit"));
            Assert.Equal(2, PlayerPrefs.GetInt("CharacterID"));
            run.Do("click Grid/Deer", "wait 0.1", "click Board/Buy");
            Assert.Equal("Not Enough Diamonds", Toast(run));
            Assert.True(run.Find("DialogPurchase").activeSelf);
            Assert.Equal(200, PlayerPrefs.GetInt("Diamond"));
            run.Do("click DialogPurchase/BuyPack", "wait 0.2");
            Assert.Equal(200, PlayerPrefs.GetInt("Diamond"));
            run.Do("click Grid/Lion", "wait 0.1");
            Assert.Equal(0, PlayerPrefs.GetInt("CharacterID"));
        }

        [Fact]
        public void TheLeaderboardShowsTheTopTenTheRankAndTakesANameAndTheBestScore()
        {
            var run = new HostRun(JumpingSkyScenes.Ranking, HostRun.Prefs("{\"ints\": {\"HighScore\": 7}, \"strings\": {\"tmpplayername\": \"User1\"}}"));
            run.Do("wait 1");
            Assert.Equal(new[] { "1 User1" }, Rows(run));
            Assert.Equal("1. User1", run.Find<UILabel>("PlayerName").text);

            run.Do("type InputName bob", "click Tick", "wait 1");
            Assert.Equal("bob", PlayerPrefs.GetString("playername"));
            Assert.False(run.Find("Tick").activeSelf);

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
            Assert.Equal("Set user name fail", Toast(other));
            Assert.Equal("", PlayerPrefs.GetString("playername"));
        }

        static string[] Rows(HostRun run)
        {
            return run.Find("Grid").transform.Cast<Transform>().Select(r => r.Find("rankText").GetComponent<UILabel>().text + " " + r.Find("playerText").GetComponent<UILabel>().text).ToArray();
        }
    }

    static class Fluent
    {
        public static T Let<T>(this HostRun run, System.Func<HostRun, T> f) { return f(run); }
    }
}
