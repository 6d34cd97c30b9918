/*
 * Each load first asks a loader made by the streaming-assets factory for the bundle. If that
 * observable errors, Catch switches to a loader from the network factory, which Defer builds only
 * at that moment. The caller's keepInMemory reaches either loader negated.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace _Common.AssetBundles
{
	/// <summary>
	/// Loads from the bundles in local storage (streaming assets) first, and falls forward to the
	/// content delivery network when the local load fails.
	/// </summary>
	public class LocalFallForwardToyboxAssetLoader : ToyboxAssetLoader
	{
		/// <summary>
		/// The two factories differ only by injection id, so the container must bind both ids or
		/// this class cannot be injected.
		/// </summary>
		[Inject(Id = "streamingassets")]
		AssetBundleLoader.Factory localFactory;

		[Inject(Id = "playfabcdn")]
		AssetBundleLoader.Factory remoteFactory;

		public override IObservable<IEnumerable<T>> LoadAllAssets<T>(string bundleName, bool async, bool keepInMemory, IProgress<float> progress)
		{
			// A failed local load is swallowed and replaced. Only the remote attempt's error
			// reaches the subscriber. Both attempts report into the same progress object, so
			// progress can restart after a fallback.
			return localFactory.Create(bundleName).LoadAllAssets<T>(async, !keepInMemory, progress)
				.Catch(Observable.Defer(() => remoteFactory.Create(bundleName).LoadAllAssets<T>(async, !keepInMemory, progress)));
		}

		public override IObservable<AssetBundle> LoadAssetBundle(string bundleName, IProgress<float> progress)
		{
			return localFactory.Create(bundleName).LoadAssetBundle(progress)
				.Catch(Observable.Defer(() => remoteFactory.Create(bundleName).LoadAssetBundle(progress)));
		}

		public override IObservable<AsyncOperation> LoadLevel(string bundleName, string levelName, LoadSceneMode mode, bool async, bool keepInMemory, IProgress<float> progress)
		{
			return localFactory.Create(bundleName).LoadLevel(levelName, mode, async, !keepInMemory, progress)
				.Catch(Observable.Defer(() => remoteFactory.Create(bundleName).LoadLevel(levelName, mode, async, !keepInMemory, progress)));
		}
	}
}
