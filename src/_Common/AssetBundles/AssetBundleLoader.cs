/*
 * Loads Unity asset bundles through UniRx observables and then loads assets, all assets of a type,
 * or a scene from them. Each public load call starts a coroutine that first runs
 * LoadAssetBundleFullProc, then runs the matching load-from-bundle observable.
 * LoadAssetBundleFullProc reads the manifest, resolves the variant name and hash, downloads or
 * reuses the bundle, and loads each dependency through a separate loader from the factory. The
 * loader instance keeps the last bundle and its hash in loadedBundle and loadedHash, and every
 * load, unload and the unload signal read or change them. A busy flag makes bundle loads on the
 * same instance run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using UniRx;
using UniRx.Operators;

using Zenject;

using _Common.Networking;

namespace _Common.AssetBundles
{
    /// <summary>
    /// Loads one named bundle and keeps it; a separate instance, built by the injected factory with
    /// a bundle name, exists per dependency.
    /// </summary>
    public class AssetBundleLoader : IDisposable
    {
        /// <summary>
        /// The name of the asset bundle to be loaded.
        /// </summary>
        protected readonly string _assetBundleName;

        /// <summary>
        /// The provider for cache for AssetBundle caching.
        /// </summary>
        [Inject]
        protected AssetBundleCacheProvider cacheProvider;

        /// <summary>
        /// Supplies the manifest bundle name, the active variants used for name remapping, and the
        /// path key used for the cache location.
        /// </summary>
        [Inject]
        protected AssetBundleLoadingContext bundleLoadingContext;

        /// <summary>
        /// Turns a relative "name/hash/name" path into the URL the bundle is downloaded from.
        /// </summary>
        [Inject]
        protected ContentDownloadUrlResolver urlResolver;

        /// <summary>
        /// Creates the loader for the manifest bundle that provides the hashes and dependency
        /// lists.
        /// </summary>
        [Inject]
        private ManifestBundleLoader.Factory manifestLoaderFactory;

        /// <summary>
        /// Creates one loader per dependency, so each dependency keeps its own loadedBundle, hash
        /// and busy flag.
        /// </summary>
        [Inject]
        private AssetBundleLoader.Factory dependencyLoaderFactory;

        /// <summary>
        /// Should the loader cache bundles?
        /// </summary>
        [Inject(Id="shouldUseAssetBundleCache")]
        protected bool _shouldCache;

        /// <summary>
        /// Global unload signal; DoBundleFullUnload is registered on it after a successful
        /// download, and DoBundleUnload removes it.
        /// </summary>
        [Inject]
        protected UnloadAllAssetBundlesSignal unloadSignal;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="bundleName">The name of the asset bundle to be loaded.</param>
        public AssetBundleLoader(string bundleName) {
            // Only the name is set here; the injected fields are filled by Zenject after
            // construction, so no load may start before injection.
            _assetBundleName = bundleName;
        }

        /// <summary>
        /// Gets the loaded bundle.
        /// </summary>
        private AssetBundle          loadedBundle;
        /// <summary>
        /// Hash of the bundle version held in loadedBundle; it stays null until the first
        /// successful download.
        /// </summary>
        private Nullable<Hash128>    loadedHash;

        /// <summary>
        /// Set while LoadAssetBundleFullProc runs; a second call on the same instance waits frame
        /// by frame until it is cleared.
        /// </summary>
        bool asyncLoadGuard;

        public IObservable<TAsset> LoadAsset<TAsset>(string assetName, bool loadAsync=true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object
        {
            // The log runs at call time, even though the load itself only starts when the
            // observable is subscribed.
            Debug.Log(string.Format("{0}: Loading asset {1} of type {2}", _assetBundleName, assetName, typeof(TAsset)));
            
            // Forwards to the private overload with this loader's own bundle name.
            return LoadAsset<TAsset>(_assetBundleName, assetName , loadAsync, unloadBundle, progress);
        }

        public IObservable<IEnumerable<TAsset>> LoadAllAssets<TAsset>(bool loadAsync=true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object
        {
            Debug.Log(string.Format("{0}: Loading all assets of type {1}", _assetBundleName, typeof(TAsset)));
            // FromCoroutine is cold: the coroutine, and therefore the bundle download, starts on
            // each subscription.
            return Observable.FromCoroutine<IEnumerable<TAsset>>((observer, cancellationToken) =>
                LoadAllAssetsFullProc<TAsset>(_assetBundleName, observer, cancellationToken, loadAsync, unloadBundle, progress));
        }

        // scene manager load level:
        // first load from url, then from bundle
        public IObservable<AsyncOperation> LoadLevel(string levelName, LoadSceneMode sceneMode, bool loadAsync = true, bool unloadBundle = false, IProgress<float> progress = null) {
            Debug.Log(string.Format("{0}: Loading level {1}", _assetBundleName, levelName));

            // The observable can emit the same AsyncOperation more than once: once per progress
            // report at or above 0.8, and again when the load finishes.
            return Observable.FromCoroutine<AsyncOperation>((observer, cancellationToken) =>
                LoadLevelFullProc(levelName, _assetBundleName, sceneMode, observer, cancellationToken, loadAsync, unloadBundle, progress));
        }

        /// <summary>
        /// Loads the bundle first so the scene it contains can be found by name, then forwards
        /// every event from the scene load to the caller.
        /// </summary>
        private IEnumerator LoadLevelFullProc(string levelName, string bundleName, LoadSceneMode sceneMode, IObserver<AsyncOperation> observer, CancellationToken cancellationToken, bool loadAsync = true, bool unloadBundle = false, IProgress<float> progress = null) {
            var loadBundle = LoadAssetBundle(bundleName, progress).ToYieldInstruction();
            yield return loadBundle;
            // Resets the shared progress value after the bundle stage, so the scene stage starts
            // again from 0.
            if (progress != null) { progress.Report(0); }

            if (loadBundle.HasError)
            {
                observer.OnError(loadBundle.Error);
                yield break;
            }

            AssetBundle bundle = loadBundle.Result;

            var loadLevel = LoadSceneFromBundle(levelName, sceneMode, bundle, loadAsync, unloadBundle, progress);

            // The inner subscription is kept so it can be disposed when the caller cancels, which
            // runs its disposal action.
            var levelLoad = loadLevel.Subscribe(
                a => { observer.OnNext(a); },
                (e) => { observer.OnError(e);},
                () => { observer.OnCompleted(); }
                );
            // The level load is disposed with this one, which also lets its scene activate.
            while (!cancellationToken.IsCancellationRequested) { yield return null; }
            // Disposing sets allowSceneActivation to true and, if unloadBundle was passed, unloads
            // the bundle but keeps its assets.
            levelLoad.Dispose();
        }

        /// <summary>
        /// Same bundle-then-assets sequence as LoadAssetFullProc, but it emits one array of every
        /// asset of type TAsset in the bundle.
        /// </summary>
        private IEnumerator LoadAllAssetsFullProc<TAsset>(string bundleName, IObserver<IEnumerable<TAsset>> observer, CancellationToken cancellationToken,  bool loadAsync = true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object {
            // The finally block also runs on the early yield break after an error, so OnCompleted
            // is always sent.
            try {
                var loadBundle = LoadAssetBundle(bundleName, progress).ToYieldInstruction();
                yield return loadBundle;

                if (loadBundle.HasError)
                {
                    observer.OnError(loadBundle.Error);
                    yield break;
                }

                AssetBundle bundle = loadBundle.Result;

                var loadAssets = LoadAllAssetsFromBundle<TAsset>(bundle, loadAsync, unloadBundle, progress).ToYieldInstruction();
                yield return loadAssets;

                if (loadAssets.HasError)
                {
                    observer.OnError(loadAssets.Error);
                    yield break;
                }

                var assets = loadAssets.Result;
                observer.OnNext(assets);

            } finally {
                observer.OnCompleted();
            }
        }

        /// <summary>
        /// Wraps LoadAssetFullProc as a cold observable; the bundle name can differ from this
        /// loader's own name.
        /// </summary>
        private IObservable<TAsset> LoadAsset<TAsset>(string assetBundleName, string assetName, bool loadAsync = true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object
        {
            return Observable.FromCoroutine<TAsset>((observer, cancellationToken) =>
                LoadAssetFullProc(assetBundleName, assetName, observer, cancellationToken, loadAsync, unloadBundle, progress));
        }

        /// <summary>
        /// Runs the two stages, bundle then asset, on one progress object. For each stage it waits
        /// on a yield instruction, stops with OnError on failure, and passes the result on.
        /// </summary>
        private IEnumerator LoadAssetFullProc<TAsset>(string bundleName, string assetName, IObserver<TAsset> observer, CancellationToken cancellationToken, bool loadAsync = true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object
        {
            if (progress == null) {
                // With a no-op progress object, the later Report calls need no null checks.
                progress = new Progress<float>(f => { });   // report nothing
            }

            try {
                var loadBundleProc = LoadAssetBundle(bundleName, progress).ToYieldInstruction();
                yield return loadBundleProc;
                // Each stage reports 0 to 1 on the same progress object; reporting 0 here restarts
                // the bar for the next stage.
                progress.Report(0);

                if (loadBundleProc.HasError)
                {
                    observer.OnError(loadBundleProc.Error);
                    yield break;
                }

                // This is the same bundle object that LoadAssetBundleFullProc already stored in
                // this field.
                loadedBundle = loadBundleProc.Result;

                var loadAsset = LoadAssetFromBundle<TAsset>(loadedBundle, assetName, loadAsync, unloadBundle, progress).ToYieldInstruction();
                yield return loadAsset;
                progress.Report(0);

                if (loadAsset.HasError)
                {
                    observer.OnError(loadAsset.Error);
                    yield break;
                }

                var asset = loadAsset.Result;
                observer.OnNext(asset);

            } finally {
                // Progress reaches 1 on every exit path, including errors and cancellation.
                progress.Report(1);

                observer.OnCompleted();
            }
        }

        /// <summary>
        /// Loads this loader's own bundle; dependency loaders are driven through this overload.
        /// </summary>
        public IObservable<AssetBundle> LoadAssetBundle(IProgress<float> progress = null) {
            return LoadAssetBundle(_assetBundleName, progress);
        }
       
        /// <summary>
        /// Runs synchronously on subscribe: it unloads the kept bundle, if any, emits one Unit and
        /// completes. By default the bundle's loaded assets are unloaded too.
        /// </summary>
        public IObservable<Unit> UnloadAssetBundle(bool unloadAssets = true) {
            return Observable.Create<Unit>(obs => {
                // unload the loaded bundle
                if (loadedBundle != null) {
                    DoBundleUnload(loadedBundle, unloadAssets);
                }
                obs.OnNext(Unit.Default);
                obs.OnCompleted();
                return Disposable.Create(() => { });
            });
        }

        /// <summary>
        /// Public entry for loading any bundle name through this instance; the result is stored in
        /// this instance's loadedBundle.
        /// </summary>
        public IObservable<AssetBundle> LoadAssetBundle(string assetBundleName, IProgress<float> progress = null) {
            return Observable.FromCoroutine<AssetBundle>((observer, cancellationToken) =>
                LoadAssetBundleFullProc(assetBundleName, observer, cancellationToken, progress));
        }

        /// <summary>
        /// Steps: wait for the busy flag, load the manifest, remap the name to the active variant,
        /// look up the hash, and reuse the kept bundle if its hash matches. Otherwise it resolves
        /// the URL, downloads the bundle, then loads each dependency before emitting.
        /// </summary>
        private IEnumerator LoadAssetBundleFullProc(string bundleName, IObserver<AssetBundle> observer, CancellationToken cancellationToken, IProgress<float> progress = null) {
            while (asyncLoadGuard) {
                yield return null;
            }
            // The flag is cleared in the finally block, so an error or early exit never leaves
            // later loads waiting forever.
            asyncLoadGuard = true;

            if (progress == null) {
                progress = new Progress<float>(f => { });   // report nothing
            }

            try {
                // A fresh manifest loader is created on every call; the manifest is always loaded
                // before the hash comparison.
                ManifestBundleLoader manifestLoader = manifestLoaderFactory.Create(bundleLoadingContext.ManifestBundleName);
                var loadBundleManifest = manifestLoader.LoadManifest(progress).ToYieldInstruction();
                yield return loadBundleManifest;

                progress.Report(0);
                if (loadBundleManifest.HasError)
                {
                    observer.OnError(loadBundleManifest.Error);
                    yield break;
                }

                var manifest = loadBundleManifest.Result;

                // The remapped name is used for the hash, the path and the dependency lookup
                // alike.
                string remappedBundleName = Utility.RemapVariantName(manifest, bundleName, bundleLoadingContext.activeBundleVariants);

                Hash128 hash = manifest.GetAssetBundleHash(remappedBundleName);

                // Fast path: it applies only when the stored hash equals the manifest's current
                // hash and the bundle has not been unloaded since.
                if (hash.Equals(loadedHash) && loadedBundle != null) {
                    // The flag is cleared here too, before the emit, so a subscriber that starts
                    // another load on this instance at once is not blocked.
                    asyncLoadGuard = false;
                    progress.Report(1);
                    observer.OnNext(loadedBundle);
                    observer.OnCompleted();
                    yield break;
                }

                // A new version replaces the bundle loaded before it.
                if (loadedBundle != null) { DoBundleUnload(loadedBundle, false); }

                // Example: name "maps" with hash h gives the path "maps/h/maps". The hash sits in
                // the path, so each version has its own URL and cache path.
                var relPath = string.Format("{0}/{1}/{2}", remappedBundleName, hash, remappedBundleName);
                var loadBundleUrl = urlResolver.ResolveUrlForResource(relPath, progress).ToYieldInstruction();
                yield return loadBundleUrl;
                progress.Report(0);

                if (loadBundleUrl.HasError)
                {
                    observer.OnError(loadBundleUrl.Error);
                    yield break;
                }

                var bundleUrl = loadBundleUrl.Result;

                // Cache key: the context's path key plus the versioned path and hash, used by
                // LoadAssetBundleProc for the cache folder and the cached version.
                var cacheInfo = new CachedAssetBundleWithCachePath(bundleLoadingContext.BundlePathKey, relPath, hash);

                // LoadAssetBundleProc returns at once if loadedBundle is still set. The unload
                // above cleared it, so a changed hash leads to a real download.
                var loadBundle = LoadAssetBundle(bundleUrl, cacheInfo, progress).ToYieldInstruction();
                yield return loadBundle;
                progress.Report(0);

                if (loadBundle.HasError)
                {
                    observer.OnError(loadBundle.Error);
                    yield break;
                }

                loadedBundle = loadBundle.Result;
                // The hash is stored only once its version has loaded, so a failed download is
                // tried again.
                loadedHash = hash;

                // Dependencies are loaded after the bundle itself, and the bundle is not emitted
                // until all of them have loaded.
                List<IObservable<AssetBundle>> loadAllDeps = new List<IObservable<AssetBundle>>();
                // Dependencies are looked up under the variant-remapped name, and each dependency
                // name is remapped on its own before it gets its loader from the factory.
                foreach (var depName in manifest.GetAllDependencies(remappedBundleName)) {
                    string remappedDepName = Utility.RemapVariantName(manifest, depName, bundleLoadingContext.activeBundleVariants);

                    AssetBundleLoader depLoader = dependencyLoaderFactory.Create(remappedDepName);
                    // Each dependency loader reports to the same progress object, so with several
                    // dependencies their values interleave.
                    var loadDep = depLoader.LoadAssetBundle(progress);

                    loadAllDeps.Add(loadDep);
                }

                // Merge runs all dependency loads concurrently; an error from any one of them
                // fails the whole load.
                var loadAllDepsMerge = Observable.Merge(loadAllDeps).ToYieldInstruction();
                yield return loadAllDepsMerge;
                progress.Report(0);

                if (loadAllDepsMerge.HasError) {
                    observer.OnError(loadAllDepsMerge.Error);
                    yield break;
                }

                // Only reached when the bundle and all of its dependencies loaded without error.
                observer.OnNext(loadedBundle);
            } finally {
                progress.Report(1);

                observer.OnCompleted();
                asyncLoadGuard = false;
            }
        }

        /// <summary>
        /// Downloads the bundle from a resolved URL, using the Unity cache when caching is enabled.
        /// </summary>
        protected IObservable<AssetBundle> LoadAssetBundle(string resourceUrl, CachedAssetBundleWithCachePath cacheInfo, IProgress<float> progress = null) {
            return Observable.FromCoroutine<AssetBundle>((observer, cancellationToken) =>
                LoadAssetBundleProc(resourceUrl, cacheInfo, observer, cancellationToken, progress));
        }

        /// <summary>
        /// Stores the downloaded bundle in loadedBundle and registers the full-unload handler on
        /// the global signal.
        /// </summary>
        private IEnumerator LoadAssetBundleProc(string resourceUrl, CachedAssetBundleWithCachePath cacheInfo, IObserver<AssetBundle> observer, CancellationToken cancellationToken, IProgress<float> progress = null) {
            if (progress == null) {
                progress = new Progress<float>(f => { });   // report nothing
            }

            // already loaded
            if (loadedBundle != null) {
                progress.Report(1);
                observer.OnNext(loadedBundle);
                observer.OnCompleted();
                yield break;
            }

            if (_shouldCache) {
                // Caching cannot be used until Unity has initialised it, so this waits frame by
                // frame.
                while (!Caching.ready) { yield return null; }

                // The provider selects the cache for this path as the write target, and the loop
                // waits until that cache is ready.
                var c = cacheProvider.SetCacheForWriting(cacheInfo.cachePath);
                while (!c.ready) { yield return null; }

                // Only diagnostic logging; it reads the cache but does not change which path is
                // taken.
                if (Debug.isDebugBuild || Application.isEditor) {
                    List<Hash128> versions = new List<Hash128>();
                    Caching.GetCachedVersions(cacheInfo.cachedAssetBundle.name, versions);
                    Debug.Log(string.Format("Cached versions of bundle {0}: {1}", cacheInfo.cachedAssetBundle.name, string.Join(", ", versions.Select(h => h.ToString()).ToArray())));

                    if (Caching.IsVersionCached(cacheInfo.cachedAssetBundle)) {
                        Debug.Log(string.Format("version {0} of asset bundle {1} can be retrieved from cache", cacheInfo.cachedAssetBundle.hash, cacheInfo.cachedAssetBundle.name));
                    }
                }
            }

            // With caching, the request carries the bundle name and hash, so Unity can take a
            // matching version from the cache instead of downloading it.
            var web = new UnityWebRequestWrapper(_shouldCache
                                                        ? UnityWebRequest.GetAssetBundle(resourceUrl, cacheInfo.cachedAssetBundle, 0) // disables CRC checking! cf http://docs.unity3d.com/ScriptReference/Networking.DownloadHandlerAssetBundle.html aka https://docs.unity3d.com/ScriptReference/Networking.UnityWebRequest.GetAssetBundle.html
                                                        : UnityWebRequest.GetAssetBundle(resourceUrl)
                                                );
            using (web) {
                web.Send();

                // Progress is reported once per frame from the request. The loop also ends on
                // cancellation, so a cancelled load stops waiting right away.
                while (!web.isDone && !cancellationToken.IsCancellationRequested) {
                    progress.Report(web.downloadProgress);
                    yield return null;
                }

                // On cancellation the loader sends an error instead of completing quietly, and the
                // request is disposed by the using block.
                if (cancellationToken.IsCancellationRequested)
                {
                    observer.OnError(new Exception("Cancellation requested by client."));
                    yield break;
                }

                if (!string.IsNullOrEmpty(web.error))
                {
                    // The message contains both the URL and the request error, e.g. a URL on one
                    // line followed by the error text.
                    observer.OnError(new System.Exception(string.Format("Error loading asset bundle for\n{0}\nError:\n{1}", resourceUrl, web.error ?? "Bad response code.")));
                }
                else
                {
                    progress.Report(0);
                    if (_shouldCache) cacheProvider.SetCacheForWriting(cacheInfo.cachePath);

                    loadedBundle = web.assetbundle;
                    // A new delegate is made each time, but delegates for the same method and
                    // target compare equal. So Contains finds a handler registered earlier, and it
                    // is registered only once.
                    _fullUnload = DoBundleFullUnload;
                    if (!unloadSignal.Listeners.Contains(_fullUnload)) {
                        Debug.Log(string.Format("bundle {0} was loaded, registering unload signal handler {1}", loadedBundle == null ? "null" : loadedBundle.name, _fullUnload == null ? "null" : _fullUnload.Method.Name));
                        unloadSignal.Listen(_fullUnload);
                    }

                    // Marks the cached version as used, which updates the last-used time Unity
                    // uses when it clears old cache entries.
                    if (_shouldCache) Caching.MarkAsUsed(cacheInfo.cachedAssetBundle);

                    progress.Report(1);
                    observer.OnNext(loadedBundle);
                    observer.OnCompleted();
                }
            }
        }

        /// <summary>
        /// Loads one named asset of type TAsset, either through LoadAssetAsync or directly with
        /// LoadAsset. A null result, or an object that is not a TAsset, becomes an error.
        /// </summary>
        protected IObservable<TAsset> LoadAssetFromBundle<TAsset>(AssetBundle bundle, string assetName, bool loadAsync=true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object
        {
            return Observable.Create<TAsset>(_ =>
            {
                if (loadAsync)
                {
                    bundle.LoadAssetAsync(assetName, typeof(TAsset)).AsAsyncOperationObservable(progress).Subscribe(
                        abr => 
                        {
                            // The "as" cast gives null for an object of another type, so a type
                            // mismatch is reported as the same error as a missing asset.
                            TAsset asset = abr.asset as TAsset;

                            if (asset == null) {
                                _.OnError(new Exception(string.Format("Error loading asset {0} of type {1} from bundle {2}: load operation returned {3}", assetName, typeof(TAsset), bundle == null ? "null" : bundle.name, string.Empty+asset)));
                            } else {
                                _.OnNext(asset);
                            }
                            _.OnCompleted();
                        },
                        err =>
                        {
                            _.OnError(err);
                            _.OnCompleted();
                        }
                    );
                }
                else
                {
                    try
                    {
                        // The synchronous path finishes before Create returns, so the observer
                        // gets its value during the subscribe call.
                        UnityEngine.Object asset = bundle.LoadAsset(assetName, typeof(TAsset));

                        if (asset == null) {
                            _.OnError(new Exception(string.Format("Error loading asset {0} of type {1} from bundle {2}: load operation returned {3}", assetName, typeof(TAsset), bundle.name, asset)));
                        } else {
                            _.OnNext(asset as TAsset);
                        }
                    }
                    catch (Exception err)
                    {
                        _.OnError(err);
                    }
                    finally
                    {
                        // Progress is reported only once, as 1, since a synchronous load has no
                        // stages in between.
                        if (progress != null) { progress.Report(1f); }
                        _.OnCompleted();
                    }
                }

                // The bundle is unloaded only when the subscription is disposed, and the loaded
                // assets are always kept.
                return Disposable.Create(() =>
                {
                    if (unloadBundle) DoBundleUnload(bundle, false);
                });
            });
        }

        /// <summary>
        /// Handler for the global unload signal; it unloads the kept bundle together with all
        /// assets loaded from it.
        /// </summary>
        void DoBundleFullUnload() {
            DoBundleUnload(loadedBundle, true);
        }

        /// <summary>
        /// Unloads the given bundle, forgets it if it is the kept one, and always tries to remove
        /// the signal handler, even when the bundle is null.
        /// </summary>
        void DoBundleUnload(AssetBundle bundle, bool unloadAssets = true) {
            if (bundle != null) {
                Debug.Log(string.Format("Unloading bundle {0} {1}", bundle == null ? "null" : bundle.name, unloadAssets ? "and all its loaded assets." : ", keeping loaded assets."));
                bundle.Unload(unloadAssets);
                // The loader forgets an unloaded bundle, so a later load fetches it again.
                if (bundle == loadedBundle) { loadedBundle = null; }
                bundle = null;
            } else {
                Debug.Log("Bundle to unload is null.");
            }

            // A failure to remove the handler is only logged as a warning, so unloading never
            // throws from here.
            try {
                if (unloadSignal.Listeners.Contains(_fullUnload)) {
                    Debug.Log(string.Format("bundle {0} is unloaded, unregistering signal handler {1}", bundle == null ? "null" : bundle.name, _fullUnload == null ? "null" : _fullUnload.Method.Name));
                    unloadSignal.Unlisten(_fullUnload);
                }
            } catch (Exception e) {
                Debug.LogWarning("AssetBundleLoader: unloadSignal Unlisten() failed:\n" + e);
            }
        }

        /// <summary>
        /// Loads every asset of type TAsset in the bundle; an empty result is treated as an error
        /// in both paths.
        /// </summary>
        protected IObservable<IEnumerable<TAsset>> LoadAllAssetsFromBundle<TAsset>(AssetBundle bundle, bool loadAsync=true, bool unloadBundle = false, IProgress<float> progress = null) where TAsset : UnityEngine.Object {
            return Observable.Create<IEnumerable<TAsset>>(_ =>
            {
                if (loadAsync)
                {
                    bundle.LoadAllAssetsAsync(typeof(TAsset)).AsAsyncOperationObservable(progress).Subscribe(
                        abr =>
                        {
                            // Each object is converted with "as", so an entry that is not a TAsset
                            // becomes null in the array.
                            TAsset[] assets = System.Array.ConvertAll(abr.allAssets, obj => obj as TAsset);

                            if (assets == null || assets.Length == 0) {                            
                                _.OnError(new Exception(string.Format("Error loading assets of type {0} from bundle {1}: load operation returned {2}", typeof(TAsset), bundle == null ? "null" : bundle.name, assets)));
                            }
                            _.OnNext(assets as IEnumerable<TAsset>);
                            _.OnCompleted();
                        },
                        err =>
                        {
                            _.OnError(err);
                            _.OnCompleted();
                        }
                    );
                }
                else
                {
                    try {
                        // LoadAllAssets with a type returns only assets of that type, so the cast
                        // below keeps every entry.
                        UnityEngine.Object[] assets = bundle.LoadAllAssets(typeof(TAsset));

                        if (assets == null || assets.Length == 0) {
                            _.OnError(new Exception(string.Format("Error loading assets of type {0} from bundle {1}: load operation returned {2}", typeof(TAsset), bundle.name, assets)));
                        } else {
                            _.OnNext(System.Array.ConvertAll(assets, obj => obj as TAsset));
                        }
                    }
                    catch (Exception err)
                    {
                        _.OnError(err);
                    }
                    finally
                    {
                        if (progress != null) { progress.Report(1f); }
                        _.OnCompleted();
                    }
                }

                // As with single assets, the bundle is unloaded only on disposal and only when
                // unloadBundle is true, with its assets kept.
                return Disposable.Create(() =>
                {
                    if (unloadBundle) DoBundleUnload(bundle, false);
                });
            });
        }

        /// <summary>
        /// Starts an async scene load with activation held back, tells the caller when it is nearly
        /// ready, and lets the scene activate on completion, error or disposal.
        /// </summary>
        protected IObservable<AsyncOperation> LoadSceneFromBundle(string levelName, LoadSceneMode mode, AssetBundle bundle, bool loadAsync = true, bool unloadBundle = false, IProgress<float> progress = null) {
            if (progress == null) {
                progress = new Progress<float>(f => { });   // report nothing
            }

            return Observable.Create<AsyncOperation>(_ => {
                    var asyn = SceneManager.LoadSceneAsync(levelName, mode);
                    // With activation turned off, Unity stops the load at about 0.9 progress and
                    // does not finish it until activation is allowed again.
                    asyn.allowSceneActivation = false;

                    // Wraps the caller's progress so that a report at or above 0.8 also emits the
                    // operation. For example, 0.5 is only forwarded, while 0.9 is forwarded and
                    // emitted.
                    Progress<float> innerProgress = new Progress<float>(f => {
                        progress.Report(f);
                        if (f >= 0.8f) {
                            Debug.Log(string.Format("AssetBundleLoader: Scene {0} async load operation progress is {1}, ready to notify scene activator listener {2}", levelName, f, _));
                            _.OnNext(asyn);
                        }
                    });

                    IObservable<AsyncOperation> opObservable = asyn.AsAsyncOperationObservable(innerProgress);
                    // While activation is held back the operation does not finish, so this
                    // completion handler normally runs only after disposal has allowed activation.
                    opObservable.Subscribe(
                        abr =>
                        {
                            _.OnNext(abr);
                            _.OnCompleted();
                            if (asyn != null) { asyn.allowSceneActivation = true; }
                        },
                        err =>
                        {
                            _.OnError(err);
                            _.OnCompleted();
                            if (asyn != null) { asyn.allowSceneActivation = true; }
                        }
                    );

                    return Disposable.Create(() =>
                    {
                        // Allowing activation on disposal lets a caller who unsubscribes early
                        // still have the scene finish loading.
                        if (asyn != null) { asyn.allowSceneActivation = true; }
                        if (unloadBundle) DoBundleUnload(bundle, false);
                    });
                });
        }

        #region implement IDisposable
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        protected bool isDisposing;

        /// <summary>
        /// Unloads the kept bundle with all of its assets. The observable runs synchronously, so
        /// the unload is finished when Dispose returns.
        /// </summary>
        public virtual void Dispose ()
        {
            if (!isDisposing) {
                isDisposing = true;
                UnloadAssetBundle().Subscribe(
                    u => 
                    {
                        Debug.Log(string.Format("AssetBundleLoader.Dispose(): Asset Bundle {0} completely unloaded.", loadedBundle == null ? "null" : loadedBundle.name));
                    },
                    err =>
                    {
                    }
                );
            }
        }
        #endregion

        /// <summary>
        /// Zenject factory whose string argument is the bundle name given to the constructor.
        /// </summary>
        public class Factory : Factory<string, AssetBundleLoader> {}

        /// <summary>
        /// Kept in a field so the same handler can be found in the signal's listener list and
        /// removed from it later.
        /// </summary>
        Action _fullUnload;
    }
}
