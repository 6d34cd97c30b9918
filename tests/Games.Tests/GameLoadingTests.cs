/*
 * Tests the hub's game loading from sign-in to a game's entry scene. They cover the loader's
 * progress text, the physics, orientation and timescale it applies, offline behaviour, caching of
 * the manifest hash, and local fall-forward. The helpers near the end build a content folder on
 * disk. Each bundle is JSON written under a folder named by the MD5 of its bytes, and a manifest
 * bundle lists each bundle's hash and dependencies. WithCdn writes this in beforeStart and points
 * PLAYFAB_CONTENT_URL at it, so the files exist before scripts reload and the session starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using _Common.AssetBundles;
using Host.Scenes;
using PlayFab;
using Spine.Unity;
using Toybox.GameOfferings;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class GameLoadingTests
    {
        static HostRun SignedIn(Action<string> beforeStart = null)
        {
            // Waits for the auth screen, then signs in anonymously; beforeStart gets the data
            // folder path before the session starts.
            return new HostRun(HubScenes.App, beforeStart).Do("wait 1.5", "click Canvas/Auth/Anonymous", "wait 0.2");
        }

        static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

        [Fact]
        public void ChoosingAGameShowsProgressAppliesItsSettingsAndPlaysItsEntryScene()
        {
            var run = SignedIn();
            // Non-default gravity and landscape orientation are set first, so the later asserts
            // show that the game's settings replaced them.
            Physics2D.gravity = new Vector2(0, -1);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            run.Do("click Canvas/Home/Games/ISawZombie");
            // Takes 20 samples 0.05 s apart; a sample is null while progressText is absent, and at
            // least one must end in "%".
            var shown = Enumerable.Range(0, 20).Select(_ => run.Do("wait 0.05").Let(_ => GameObject.Find("progressText")?.GetComponent<UnityEngine.UI.Text>().text)).ToList();
            Assert.Contains(shown, t => t != null && t.EndsWith("%"));
            Assert.Equal("ZombieMenu", ActiveScene);
            // By the time the entry scene is active, the loader scene has been unloaded.
            Assert.False(SceneManager.GetSceneByName(HubScenes.Loader).IsValid());
            Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            run.Do("wait 0.75");
            Assert.Contains("log: Game session started: isawzombie", run.Output.ToString());
            // 0.75 s later the session-start line is logged and the Zombie skeleton plays "die 2".
            Assert.Equal("die 2", run.Find<SkeletonAnimation>("Zombie").state.Current.Animation);
        }

        [Fact]
        public void OfflineANeverLoadedGameAlertsAndErrsWhileACachedOneLoads()
        {
            // Offline, a game never loaded shows both the alert and the error panel; they are
            // dismissed separately, and the error button returns to the App scene.
            var run = SignedIn().Do("net offline", "click Canvas/Home/Games/ISawZombie", "wait 1");
            Assert.True(run.Shown("AlertUI"));
            Assert.StartsWith("Oops! You’re offline.", run.Find<UnityEngine.UI.Text>("AlertUI/Dialog/Text").text);
            Assert.True(run.Shown("ErrorUI"));
            run.Do("click AlertUI/Dialog/Button");
            Assert.False(run.Shown("AlertUI"));
            run.Do("click ErrorUI/Button", "wait 0.1");
            Assert.Equal(HubScenes.App, ActiveScene);

            // Online, the game is loaded once, then the App scene is reloaded and the same game
            // opens offline: the cached bundles suffice.
            run.Do("net online", "wait 1.5", "click Canvas/Auth/Anonymous", "wait 0.2", "click Canvas/Home/Games/ISawZombie", "wait 1",
                "scene " + HubScenes.App, "wait 1.5", "net offline", "click Canvas/Home/Games/ISawZombie", "wait 1");
            Assert.Equal("ZombieMenu", ActiveScene);
        }

        [Fact]
        public void TheManifestHashIsCachedAndFetchedOncePerGuardTimeThroughTheCdnAsSet()
        {
            var run = SignedIn().Do("click Canvas/Home/Games/ISawZombie", "wait 1");
            // A full load asks for the manifest hash exactly once, and every content request goes
            // through the CDN.
            var hashRequests = PlayFabStandIn.ContentRequests.Where(r => r.Key.EndsWith("manifest_bundle_hash")).ToList();
            Assert.Single(hashRequests);
            Assert.All(PlayFabStandIn.ContentRequests, r => Assert.True(r.ThruCDN));
            var hash = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "bundles/isawzombie/Linux/isawzombie_Linux_1.0/manifest_bundle_hash"));
            // The fetched hash is saved under the "<context>_Linux_1.0/manifest_bundle_hash" key
            // and equals the file's content.
            Assert.Equal(hash, PlayerPrefs.GetString("isawzombie_Linux_1.0/manifest_bundle_hash"));

            var settings = HostRun.App<ToyboxSettings>();
            var context = Resources.Load<GameOfferingManifest>("GameOfferings/isawzombie").bundleLoadingContext;
            var loader = HostRun.App<GameContextFacade.Factory>().Create(context).assetLoader;
            // Requests are cleared so only those of the later bundle loads are counted.
            PlayFabStandIn.ContentRequests.Clear();
            loader.LoadAssetBundle("isawzombie_scenes", null).Subscribe(_ => { });
            run.Do("wait 0.5");
            loader.LoadAssetBundle("isawzombie_toybox_settings", null).Subscribe(_ => { });
            run.Do("wait 0.5");
            // Two loads within the guard time reuse the cached hash, so there is still one
            // request.
            Assert.Single(PlayFabStandIn.ContentRequests, r => r.Key.EndsWith("manifest_bundle_hash"));
            run.Do("wait " + (settings.bundleManifestUpdateMinGuardTime + 1));
            // Past the guard time plus 1 s the hash is fetched again, making two; the error
            // callback is absorbed so only requests are checked.
            loader.LoadAssetBundle("isawzombie_resources", null).Subscribe(_ => { }, _ => { });
            run.Do("wait 0.5");
            Assert.Equal(2, PlayFabStandIn.ContentRequests.Count(r => r.Key.EndsWith("manifest_bundle_hash")));
        }

        [Fact]
        public void WithLocalFallForwardTheGameLoadsFromStreamingAssets()
        {
            var run = SignedIn();
            // The flag is set after sign-in but before the game is chosen, so this load uses it.
            HostRun.App<ToyboxSettings>().loadBundlesWithLocalStorageFallForward = true;
            run.Do("click Canvas/Home/Games/ISawZombie", "wait 1");
            Assert.Equal("ZombieMenu", ActiveScene);
            // Only the resources bundle, which the streaming assets lack, is asked of the CDN.
            Assert.Contains("log: Resource base URL retrieved successfully: " + new Uri(Application.streamingAssetsPath).AbsoluteUri + "/bundles/isawzombie/Linux/isawzombie_scenes/", run.Output.ToString());
            Assert.All(PlayFabStandIn.ContentRequests, r => Assert.DoesNotContain("_scenes", r.Key));
            Assert.Contains(PlayFabStandIn.ContentRequests, r => r.Key.Contains("isawzombie_resources"));
        }

        [Fact]
        public void DefaultPhysicsAndTimescaleAreAppliedAtStart()
        {
            var run = new HostRun(HubScenes.App);
            // The values are disturbed after start; reloading the App scene resets timeScale to 1
            // and gravity to -9.81.
            Time.timeScale = 0.5f;
            Physics2D.gravity = Vector2.zero;
            run.Do("scene " + HubScenes.App);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);
        }

        // ------------------------------------------------------------ content of the tests' own CDN

        static string Bundle(string folder, string name, object content)
        {
            var json = JsonSerializer.Serialize(content);
            // Splices a "name" property in after the opening brace; this relies on content
            // serialising as an object, e.g. {"assets":[…]} becomes {"name":"x","assets":[…]}.
            var data = Encoding.UTF8.GetBytes(json.Insert(1, "\"name\":" + JsonSerializer.Serialize(name) + ","));
            // The lowercase hex MD5 of the final bytes names the folder, giving the layout
            // name/hash/name.
            var hash = Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
            Directory.CreateDirectory(Path.Combine(folder, name, hash));
            File.WriteAllBytes(Path.Combine(folder, name, hash, name), data);
            return hash;
        }

        /// <summary>
        /// The asset name is the last dotted segment of the type, e.g. "_Common.PhysicsSettings"
        /// becomes "PhysicsSettings".
        /// </summary>
        static object Asset(string type, object value) { return new { name = type.Split('.').Last(), type, value }; }

        /// <summary>Writes a game's bundles (name to content, and dependencies) the way the content folder holds them.</summary>
        static void Game(string cdn, string ctx, Dictionary<string, (object content, string[] deps)> bundles)
        {
            // The layout bundles/<ctx>/Linux and the manifest name <ctx>_Linux_1.0 match what
            // Offering's basePath "bundles" and version "1.0" lead to.
            var folder = Path.Combine(cdn, "bundles", ctx, "Linux");
            var entries = bundles.ToDictionary(b => b.Key, b => (object)new { hash = Bundle(folder, b.Key, b.Value.content), dependencies = b.Value.deps });
            var manifest = ctx + "_Linux_1.0";
            var hash = Bundle(folder, manifest, new { assets = new[] { Asset("UnityEngine.AssetBundleManifest", new { bundles = entries }) } });
            // The manifest's own hash goes in a plain file beside its hash folders, the same place
            // the streaming-assets hash is read from.
            File.WriteAllText(Path.Combine(folder, manifest, "manifest_bundle_hash"), hash);
        }

        static object Runtime(string entry) { return Asset("_Common.GameRuntimeSettings", new { entrySceneName = entry }); }
        /// <summary>
        /// Gravity (0, -5), asserted after a load that includes it.
        /// </summary>
        static object Physics() { return Asset("_Common.PhysicsSettings", new { gravity = new { x = 0, y = -5 } }); }

        static GameOfferingManifest Offering(string ctx, params string[] variants)
        {
            // A manifest built in memory; variants are passed in order of preference.
            var o = ScriptableObject.CreateInstance<GameOfferingManifest>();
            o.gameTitle = ctx;
            o.bundleLoadingContext = new AssetBundleLoadingContext { contextId = ctx, basePath = "bundles", buildVersionString = "1.0", activeBundleVariants = variants };
            return o;
        }

        static HostRun WithCdn(Action<string> write)
        {
            return SignedIn(data =>
            {
                var cdn = Path.Combine(data, "cdn");
                write(cdn);
                // The trailing "/" keeps relative content keys resolving inside the cdn folder
                // rather than replacing its last segment.
                Environment.SetEnvironmentVariable("PLAYFAB_CONTENT_URL", new Uri(cdn + "/").AbsoluteUri);
            });
        }

        [Fact]
        public void MissingPhysicsSettingsShowTheErrorUiWhileMissingTimescaleOnlyWarns()
        {
            var run = WithCdn(cdn =>
            {
                // "nophysics" has no physics settings asset, and "notimescale" has physics and
                // runtime settings but no timescale asset.
                Game(cdn, "nophysics", new Dictionary<string, (object, string[])>
                {
                    ["nophysics_toybox_settings"] = (new { assets = new[] { Runtime("MapScene") } }, new string[0]),
                    ["nophysics_scenes"] = (new { scenes = new[] { "MapScene" } }, new string[0])
                });
                Game(cdn, "notimescale", new Dictionary<string, (object, string[])>
                {
                    ["notimescale_toybox_settings"] = (new { assets = new[] { Physics(), Runtime("MapScene") } }, new string[0]),
                    ["notimescale_scenes"] = (new { scenes = new[] { "MapScene" } }, new string[0])
                });
            });
            HostRun.App<GameLoaderManager>().LoadGameRequested(Offering("nophysics"));
            run.Do("wait 1");
            Assert.True(run.Shown("ErrorUI"));
            Assert.Contains("error: Failed to retrieve physics settings asset.", run.Output.ToString());

            // The error button returns to the hub; the 1.5 s wait lets it settle before the second
            // request.
            run.Do("click ErrorUI/Button", "wait 1.5");
            HostRun.App<GameLoaderManager>().LoadGameRequested(Offering("notimescale"));
            run.Do("wait 1");
            // A missing timescale only warns: loading goes on to MapScene with gravity (0, -5).
            Assert.Contains("warning: Proceeding with current timescale settings", run.Output.ToString());
            Assert.Equal("MapScene", ActiveScene);
            Assert.Equal(new Vector2(0, -5), Physics2D.gravity);
        }

        [Fact]
        public void TheLoaderTakesTheActiveVariantAndLoadsABundlesDependencies()
        {
            var run = WithCdn(cdn => Game(cdn, "variants", new Dictionary<string, (object, string[])>
            {
                // Two variants of the settings bundle name different entry scenes, and the scenes
                // bundle depends on variants_shared.
                ["variants_toybox_settings.sd"] = (new { assets = new[] { Physics(), Runtime("MapScene") } }, new string[0]),
                ["variants_toybox_settings.hd"] = (new { assets = new[] { Physics(), Runtime("ZombieMenu") } }, new string[0]),
                ["variants_shared"] = (new { assets = new[] { new { name = "note", text = "shared" } } }, new string[0]),
                ["variants_scenes"] = (new { scenes = new[] { "ZombieMenu", "MapScene" } }, new[] { "variants_shared" })
            }));
            // With "hd" first the .hd settings win, so ZombieMenu opens, and loading the scenes
            // bundle also loads its dependency.
            HostRun.App<GameLoaderManager>().LoadGameRequested(Offering("variants", "hd", "sd"));
            run.Do("wait 1");
            Assert.Equal("ZombieMenu", ActiveScene);
            Assert.Contains("log: bundle variants_shared was loaded", run.Output.ToString());
        }
    }
}
