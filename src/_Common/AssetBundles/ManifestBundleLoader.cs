/*
 * Loads an AssetBundleManifest through a chain of steps: resolve the URL of the hash resource,
 * download and parse the version hash, resolve the URL of the manifest bundle under that hash,
 * download the bundle, then read its manifest asset. Each step is a UniRx observable awaited as a
 * yield instruction inside one coroutine, and every step shares the same progress reporter. A hash
 * stored in PlayerPrefs lets the load go on when the hash cannot be fetched, and a loaded manifest
 * is reused within a guard time or while the hash is unchanged. A shared flag lets only one load
 * run at a time per loader.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using _Common.Networking;
using _Common.Tweaks;

namespace _Common.AssetBundles 
{
	public class ManifestBundleLoader : AssetBundleLoader
	{
	    /// <summary>
	    /// Seconds after a successful load during which a repeat call returns the loaded manifest
	    /// without any request; bound from settings by AssetBundleLoaderInstaller.
	    /// </summary>
	    [Inject(Id = "bundleManifestUpdateMinGuardTime")]
	    public float BundleManifestUpdateMinGuardTime;

	    /// <summary>
	    /// Time.time of the last successful load, read by the guard check.
	    /// </summary>
	    private float timeLastUpdated;
	    private AssetBundleManifest loadedBundleManifest;
	    /// <summary>
	    /// Set while a load runs; later calls wait on it a frame at a time, so loads of one loader
	    /// run one after another.
	    /// </summary>
	    private bool asyncLoadGuard;

	    public ManifestBundleLoader(string bundleName) : base(bundleName)
        {
            
        }

        /// <summary>
        /// isDisposing makes repeat calls no-ops; the manifest asset is unloaded after the base
        /// class has disposed.
        /// </summary>
        public override void Dispose()
        {
            if (isDisposing)
            {
                return;
            }

            isDisposing = true;

            base.Dispose();
            
            if (loadedBundleManifest != null)
            {
                Resources.UnloadAsset(loadedBundleManifest);
            }

            loadedBundleManifest = null;
        }

	    /// <summary>
	    /// Each subscription runs its own load coroutine, queued behind any load already running.
	    /// </summary>
	    public IObservable<AssetBundleManifest> LoadManifest(IProgress<float> progress = null)
	    {
	        return Observable.FromCoroutine<AssetBundleManifest>((observer, cancellationToken) => LoadBundleManifestProc(observer, cancellationToken, progress));
	    }

	    IEnumerator LoadBundleManifestProc(IObserver<AssetBundleManifest> observer, CancellationToken cancellationToken, IProgress<float> progress = null)
        {
            while (asyncLoadGuard)
            {
                yield return null;
            }

            asyncLoadGuard = true;

            if (progress == null)
            {
                progress = new Progress<float>(f => { });
            }

            {
                // early exit if not enough time has passed since last load
                // and we already have a manifest loaded.
                var currentTime = Time.time;
                var timeDifferential = currentTime - timeLastUpdated;
                // Example: guard 30, last load at 100 s, call at 120 s: 20 <= 30, so the loaded
                // manifest is returned and the network is not touched.
                if (timeDifferential <= BundleManifestUpdateMinGuardTime  && loadedBundleManifest != null)
                {
                    observer.OnNext(loadedBundleManifest);
                    progress.Report(1f);
                    observer.OnCompleted();
                    asyncLoadGuard = false;

                    yield break;
                }
            }
            
            // data to build the asset bundle url and cache it
            AssetBundle bundle = null;
            
            try
            {
                // construct the bundle version hash url
                var relPath = bundleLoadingContext.ManifestBundleHashResourcePath;

                Hash128? cachedHash = null;

                // With caching off cachedHash stays null, so any failure to fetch the hash ends
                // the load with an error.
                if (_shouldCache)
                {
                    // check if we already have this version hash cached
                    cachedHash = bundleLoadingContext.GetCachedManifestBundleHash();
                }

                // ToYieldInstruction(false) stores errors instead of throwing them, so HasError
                // can pick the fallback below.
                var hashUrlGetObservable = urlResolver.ResolveUrlForResource(relPath, progress).ToYieldInstruction(false);
                yield return hashUrlGetObservable;

                // Each stage reports 0 to 1 on the same progress, so it is reset to 0 after every
                // stage.
                progress.Report(0f);

                string hashUrl = null;

                // find the url for the bundle hash
                if (hashUrlGetObservable.HasError)
                {
                    // A failed fetch is not fatal when a cached hash exists; the load goes on with
                    // that hash.
                    if (!cachedHash.HasValue)
                    {
                        // we don't have the bundle hash value, and we don't have a way to get it: error!
                        observer.OnError(hashUrlGetObservable.Error);
                        observer.OnCompleted();
                        yield break;
                    }
                }
                else
                {
                    hashUrl = hashUrlGetObservable.Result;

                    var hashVersionObservable = LoadManifestBundleVersionHash(hashUrl, progress).ToYieldInstruction(false);
                    yield return hashVersionObservable;

                    progress.Report(0f);

                    // compare the current cached bundle version hash with the retrieved file contents
                    if (hashVersionObservable.HasError)
                    {
                        if (!cachedHash.HasValue)
                        {
                            // we don't have the bundle hash value, and we don't have a way to get it: error!
                            observer.OnError(hashVersionObservable.Error);
                            observer.OnCompleted();
                            yield break;
                        }
                    }
                    else
                    {
                        // Against a null cachedHash the comparison below is false, so a first run
                        // stores the new hash; if hashes match but no manifest is loaded, the load
                        // goes on to download the bundle for that hash.
                        var hash = hashVersionObservable.Result;
                    
                        // data required to build the asset bundle url and cache it
                        if (hash.Equals(cachedHash))
                        {
                            // we have the cached version of the bundle already
                            if (loadedBundleManifest != null)
                            {
                                // we already have the manifest loaded, return it
                                observer.OnNext(loadedBundleManifest);
                                progress.Report(1f);
                                observer.OnCompleted();
                                asyncLoadGuard = false;
                                yield break;
                            }
                        }
                        else
                        {
                            // cached hash is outdated / does not exist. get the new bundle version hash from the hash returned
                            cachedHash = hash;
                            
                            // cache the retrieved version hash
                            if (_shouldCache)
                            {
                                // cache the bundle version hash
                                PlayerPrefs.SetString(relPath, hash.ToString());
                            }
                        }
                    }
                }

                // Every path reaching here has a value: the paths without a cached or fetched hash
                // have already exited.
                var bundleHash = cachedHash.Value;


                // The hash sits in the relative path "N/<hash>/N" for bundle name N, so each new
                // hash resolves to a different URL.
                string bundleManifestUrl;

                // construct bundle download url
                var assetBundleUrlResourceLoadingPath = string.Format("{0}/{1}/{2}", this._assetBundleName, bundleHash, this._assetBundleName);

                // construct the asset bundle url
                var assetBundleDownloadUrlObservable = urlResolver.ResolveUrlForResource(assetBundleUrlResourceLoadingPath, progress).ToYieldInstruction(false);
                yield return assetBundleDownloadUrlObservable;

                progress.Report(0f);

                if (assetBundleDownloadUrlObservable.HasError)
                {
                    // we don't have the bundle hash value, and we don't have a way to get it: error!
                    observer.OnError(assetBundleDownloadUrlObservable.Error);

                    yield break;
                }


                // download the asset bundles
                bundleManifestUrl = assetBundleDownloadUrlObservable.Result;

                // The bundle is cached under the context's bundle path key, keyed by the same
                // hashed relative path.
                var loadAssetBundleObservable = LoadAssetBundle(bundleManifestUrl,
                    new CachedAssetBundleWithCachePath(bundleLoadingContext.BundlePathKey, assetBundleUrlResourceLoadingPath, bundleHash),
                    progress).ToYieldInstruction(false);
                yield return loadAssetBundleObservable;
                progress.Report(0f);
                if (loadAssetBundleObservable.HasError)
                {
                    observer.OnError(loadAssetBundleObservable.Error);

                    yield break;
                }

                bundle = loadAssetBundleObservable.Result;

                // Unity stores the manifest in a manifest bundle as the asset named
                // "AssetBundleManifest".
                var manifestLoadRequestObservable = LoadManifestAssetFromBundle(bundle, progress).ToYieldInstruction(false);
                yield return manifestLoadRequestObservable;
                progress.Report(0f);
                if (manifestLoadRequestObservable.HasError)
                {
                    observer.OnError(manifestLoadRequestObservable.Error);

                    yield break;
                }

                // The previous manifest is unloaded only after the new one loaded, so a failed
                // reload keeps the old one.
                if (loadedBundleManifest != null)
                {
                    Resources.UnloadAsset(loadedBundleManifest);

                    loadedBundleManifest = null;
                }


                var bundleManifest = manifestLoadRequestObservable.Result;

                loadedBundleManifest = bundleManifest;
                // Set only on success, so the guard window counts from the last completed load.
                timeLastUpdated = Time.time;

                observer.OnNext(loadedBundleManifest);
            }
            finally
            {
                // Runs on every exit from the try, error exits included, so the guard flag is
                // always released and progress ends at 1.
                progress.Report(1f);
                observer.OnCompleted();
                asyncLoadGuard = false;
            }
        }

	    IObservable<Hash128> LoadManifestBundleVersionHash(string resourceUrl, IProgress<float> progress = null)
        {
            return Observable.FromCoroutine<Hash128>((observer, token) => LoadVersionHashProc(resourceUrl, observer, token, progress));
        }

        /// <summary>
        /// Progress is reported without a null check; LoadBundleManifestProc always passes one in.
        /// </summary>
        IEnumerator LoadVersionHashProc(string resourceUrl, IObserver<Hash128> observer, CancellationToken cancellationToken, IProgress<float> progress = null)
        {
            WebRequestWrapper web = new UnityWebRequestWrapper(UnityWebRequest.Get(resourceUrl));
            using (web)
            {
                web.Send();

                while (!web.isDone)
                {
                    progress.Report(web.downloadProgress);
                    yield return null;
                }

                // A non-empty error string fails the step; otherwise the whole response body is
                // parsed as the hash text.
                if (!string.IsNullOrEmpty(web.error))
                {
                    observer.OnError(new Exception(string.Format("Error loading manifest bundle version hash for\n{0}\nError:\n{1}", resourceUrl, web.error ?? "Bad response code.")));
                }
                else
                {
                    var hashStr = web.text;
                    var bundleVersionHash = Hash128.Parse(hashStr);

                    progress.Report(1f);
                    observer.OnNext(bundleVersionHash);
                    observer.OnCompleted();
                }
            }
        }

        IObservable<AssetBundleManifest> LoadManifestAssetFromBundle(AssetBundle manifestBundle, IProgress<float> progress = null)
        {
            return LoadAssetFromBundle<AssetBundleManifest>(manifestBundle, "AssetBundleManifest", true, true, progress);
        }

		/// <summary>
		/// Zenject factory taking the bundle name; the installer binds it through a CachingFactory.
		/// </summary>
		public class Factory : Zenject.Factory<string, ManifestBundleLoader>
		{
			
		}
	}
}
