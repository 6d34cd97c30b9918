/*
 * Each load creates a loader for the named bundle from the one injected factory and returns its
 * observable unchanged, with no fallback. keepInMemory is handed on negated, matching the fallback
 * loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace _Common.AssetBundles
{
	/// <summary>
	/// Loads through the context's one bundle loader factory.
	/// </summary>
	public class SimpleToyboxAssetLoader : ToyboxAssetLoader
	{
		/// <summary>
		/// This is an unnamed injection, so the context needs a single id-less factory binding.
		/// </summary>
		[Inject]
		AssetBundleLoader.Factory loaderFactory;

		public override IObservable<IEnumerable<T>> LoadAllAssets<T>(string bundleName, bool async, bool keepInMemory, IProgress<float> progress)
		{
			// A fresh loader is created on every call; nothing is cached here.
			return loaderFactory.Create(bundleName).LoadAllAssets<T>(async, !keepInMemory, progress);
		}

		public override IObservable<AssetBundle> LoadAssetBundle(string bundleName, IProgress<float> progress)
		{
			return loaderFactory.Create(bundleName).LoadAssetBundle(progress);
		}

		public override IObservable<AsyncOperation> LoadLevel(string bundleName, string levelName, LoadSceneMode mode, bool async, bool keepInMemory, IProgress<float> progress)
		{
			return loaderFactory.Create(bundleName).LoadLevel(levelName, mode, async, !keepInMemory, progress);
		}
	}
}
