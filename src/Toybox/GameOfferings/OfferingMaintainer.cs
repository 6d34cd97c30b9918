using System;
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using _Common.AssetBundles;

namespace Toybox.GameOfferings
{
    /// <summary>
    /// Keeps track of what the offered games need to run.
    /// </summary>
    public class OfferingMaintainer
    {
        [Inject]
        private AssetBundleCacheProvider cacheProvider;

        /// <summary>
        /// Whether the offering's bundle manifest and every bundle it lists are in the bundle cache,
        /// so that the game loads without the network.
        /// </summary>
        public IObservable<bool> CheckOfferingAvailableOffline(GameOfferingManifest offering)
        {
            return Observable.FromCoroutine<bool>((observer, cancellationToken) => CheckCachedProc(offering.bundleLoadingContext, observer));
        }

        private IEnumerator CheckCachedProc(AssetBundleLoadingContext ctx, IObserver<bool> observer)
        {
            var manifestHash = ctx.GetCachedManifestBundleHash();
            if (!manifestHash.HasValue)
            {
                observer.OnNext(false);
                observer.OnCompleted();
                yield break;
            }

            cacheProvider.GetOrInitializeCache(ctx.BundlePathKey);
            var manifestBundle = Cached(ctx.ManifestBundleName, manifestHash.Value);
            if (!Caching.IsVersionCached(manifestBundle))
            {
                observer.OnNext(false);
                observer.OnCompleted();
                yield break;
            }

            // The manifest bundle is read where it is: loaded already, or else from the cache (a
            // cached version is read without asking the address), and unloaded again at once.
            var bundle = AssetBundle.GetAllLoadedAssetBundles().FirstOrDefault(b => b.name == ctx.ManifestBundleName);
            var loadedHere = bundle == null;
            if (loadedHere)
            {
                var request = UnityWebRequest.GetAssetBundle(ctx.ManifestBundleName, manifestBundle, 0);
                request.SendWebRequest();
                while (!request.isDone)
                {
                    yield return null;
                }
                bundle = DownloadHandlerAssetBundle.GetContent(request);
            }
            var manifest = bundle == null ? null : bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            var available = manifest != null && manifest.GetAllAssetBundles()
                .Where(name => Utility.RemapVariantName(manifest, name, ctx.activeBundleVariants) == name)
                .All(name => Caching.IsVersionCached(Cached(name, manifest.GetAssetBundleHash(name))));
            if (loadedHere && bundle != null)
            {
                bundle.Unload(false);
            }
            observer.OnNext(available);
            observer.OnCompleted();
        }

        private static CachedAssetBundle Cached(string bundleName, Hash128 hash)
        {
            return new CachedAssetBundle(string.Format("{0}/{1}/{0}", bundleName, hash), hash);
        }
    }
}
