using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a game context's bundles, their assets and their scenes.
/// keepInMemory false lets a bundle unload once its assets are loaded.
/// </summary>
public abstract class ToyboxAssetLoader
{
	public abstract IObservable<IEnumerable<T>> LoadAllAssets<T>(string bundleName, bool async, bool keepInMemory, IProgress<float> progress) where T : UnityEngine.Object;

	public abstract IObservable<AssetBundle> LoadAssetBundle(string bundleName, IProgress<float> progress);

	/// <summary>
	/// Emits the scene's load operation once it is ready to be activated.
	/// </summary>
	public abstract IObservable<AsyncOperation> LoadLevel(string bundleName, string levelName, LoadSceneMode mode, bool async, bool keepInMemory, IProgress<float> progress);
}
