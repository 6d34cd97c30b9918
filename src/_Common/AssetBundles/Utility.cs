using System;
using UnityEngine;

namespace _Common.AssetBundles
{
	public static class Utility
	{
		/// <summary>
		/// The platform folder of the bundles built for the platform this runs on.
		/// </summary>
		public static string GetPlatformName()
		{
			switch (Application.platform)
			{
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.IPhonePlayer:
				return "iOS";
			case RuntimePlatform.WebGLPlayer:
				return "WebGL";
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				return "Windows";
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
				return "OSX";
			default:
				return "Linux";
			}
		}

		/// <summary>
		/// The streaming assets folder as a URL that a web request can read.
		/// </summary>
		public static string GetStreamingAssetsPath()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return Application.streamingAssetsPath;
			}
			return new Uri(Application.streamingAssetsPath).AbsoluteUri;
		}

		/// <summary>
		/// The variant of a bundle ("name.variant") to load: the one whose variant comes first among
		/// the active variants. A bundle with no variants keeps its name.
		/// </summary>
		public static string RemapVariantName(AssetBundleManifest manifest, string bundleName, string[] activeVariants)
		{
			var bundlesWithVariant = manifest.GetAllAssetBundlesWithVariant();
			var baseName = bundleName.Split('.')[0];
			var bestFit = int.MaxValue;
			var bestFitIndex = -1;
			for (int i = 0; i < bundlesWithVariant.Length; i++)
			{
				var split = bundlesWithVariant[i].Split('.');
				if (split[0] != baseName)
				{
					continue;
				}
				var found = activeVariants == null ? -1 : Array.IndexOf(activeVariants, split[1]);
				if (found == -1)
				{
					found = int.MaxValue - 1;
				}
				if (found < bestFit)
				{
					bestFit = found;
					bestFitIndex = i;
				}
			}
			if (bestFit == int.MaxValue - 1)
			{
				Debug.LogWarning("Ambiguous asset bundle variant chosen because there was no matching active variant: " + bundlesWithVariant[bestFitIndex]);
			}
			return bestFitIndex != -1 ? bundlesWithVariant[bestFitIndex] : bundleName;
		}
	}
}
