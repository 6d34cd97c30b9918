/*
 * Pairs a cache directory path with a Unity CachedAssetBundle made from a bundle key and version
 * hash, for passing both together.
 */
using UnityEngine;
using UniRx;
using UnityEngine.Networking;
using Zenject;
using _Common.Tweaks;

namespace _Common.AssetBundles
{
	public struct CachedAssetBundleWithCachePath
	{
		public string cachePath;
		public CachedAssetBundle cachedAssetBundle;

		public CachedAssetBundleWithCachePath(string _cachePath, string _bundleKey, Hash128 hash)
		{
			cachePath = _cachePath;
			cachedAssetBundle = new CachedAssetBundle(_bundleKey, hash);
		}
	}
}
