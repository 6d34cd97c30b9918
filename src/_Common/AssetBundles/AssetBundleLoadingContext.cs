/*
 * Holds the identity of one bundle-loading context and derives from it the manifest bundle name,
 * the path prefix for bundle files and the PlayerPrefs key of the cached manifest hash. Equality
 * and hashing use contextFullString, so contexts with equal fields match as dictionary keys.
 */
using System;
using System.Linq;
using Zenject;
using UnityEngine;
using UniRx;
using Object = System.Object;

namespace _Common.AssetBundles
{
	[System.Serializable]
	public class AssetBundleLoadingContext
	{
		public static string manifestBundleHashResourceName = "manifest_bundle_hash";

		private static string bundleHashKeySuffix = "_manifest_bundle_hash";

		public string contextId;
		public string basePath;
		public string buildVersionString;
		public string[] activeBundleVariants;
		

		/// <summary>
		/// Name of the manifest bundle file, without hash
		/// </summary>
		public string ManifestBundleName
		{
			get { return string.Format("{0}_{1}_{2}", contextId, Utility.GetPlatformName(), buildVersionString); }
		}

		/// <summary>
		/// For prepending to all bundle file names for the currenct context.
		/// </summary>
		public string BundlePathKey
		{
			// With basePath "bundles", contextId "ui" and platform name "Android" this gives
			// "bundles/ui/Android/", trailing slash included.
			get { return string.Format("{0}/{1}/{2}/", basePath, contextId, Utility.GetPlatformName()); }
		}

		public string ManifestBundleHashResourcePath
		{
			get { return string.Format("{0}/{1}", ManifestBundleName, manifestBundleHashResourceName); }
		}

		public string ManifestBundleHashCacheKey
		{
			// Same text as ManifestBundleHashResourcePath, so ManifestBundleLoader's write under
			// the resource path is read back here.
			get { return string.Format("{0}/{1}", ManifestBundleName, manifestBundleHashResourceName); }
		}

		public Hash128? GetCachedManifestBundleHash()
		{
			Hash128? output = null;
					
			// check if we already have this version hash cached
			var cachedHashStr = PlayerPrefs.GetString(ManifestBundleHashCacheKey, string.Empty);

			if (string.IsNullOrEmpty(cachedHashStr) == false)
			{
				output = Hash128.Parse(cachedHashStr);
			}

			return output;
		}

		public override bool Equals(object obj)
		{
			var ctx = obj as AssetBundleLoadingContext;

			if (ctx == null) return false;

			return contextFullString.Equals(ctx.contextFullString);
		}

		public override int GetHashCode() 
		{
			return contextFullString.GetHashCode();
		}

		public string contextFullString
		{
			// activeBundleVariants must be non-null here, as string.Join throws on a null array;
			// the platform is not part of this string.
			get { return string.Format("{0}.{1}.{2}.{3}", contextId, basePath, buildVersionString, string.Join(".", activeBundleVariants)); }
		}
	}
}
