/*
 * Maps relative cache names to Unity AssetBundle caches kept in folders under the app's persistent
 * data path, creating, registering and sizing a cache on first use and remembering it by name.
 * Existence checks go through Unity's list of registered cache paths using the full folder path.
 * Clearing, removal and purging act on Unity's registry, the folder on disk and the remembered
 * entries.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenject;

public class AssetBundleCacheProvider {

	private static List<string> _cPaths = new List<string>();

	private Dictionary<string, Cache> caches = new Dictionary<string, Cache>();
	[Inject] private ToyboxSettings m_toyboxSettings;

	public Cache GetOrInitializeCache(string cachePath) {

		// A remembered cache is reused only while Unity still reports it valid; otherwise it is
		// looked up again or created.
		if (caches.ContainsKey(cachePath)  &&  caches[cachePath].valid) {
			return caches[cachePath];
		}

		string subDirectoryPath = Path.Combine(Application.persistentDataPath, cachePath);
		if (CacheExists(subDirectoryPath)) {
			caches[cachePath] = Caching.GetCacheByPath(subDirectoryPath);
		} else {
			DirectoryInfo di = new DirectoryInfo(subDirectoryPath);
			if (!di.Exists) {
				Debug.Log("Creating cache subdirectory " + subDirectoryPath);
				di.Create();
			}
            Cache c = Caching.AddCache(subDirectoryPath);
            c.expirationDelay = m_toyboxSettings.cacheItemExpirationDelayInDays;
			// Megabytes count as 1000 × 1000 bytes, so a setting of 5 gives 5,000,000 bytes.
			c.maximumAvailableStorageSpace = m_toyboxSettings.maximumAvailableStorageSpacePerCacheInMb * 1000L * 1000L;
			// Days become seconds: a setting of 2 gives 172,800.
			c.expirationDelay = m_toyboxSettings.cacheItemExpirationDelayInDays * 24 * 60 * 60; /*convert to seconds*/
			caches[cachePath] = c;
		}

		return caches[cachePath];

	}

	public Cache SetCacheForWriting(string cachePath) {
		Cache c = GetOrInitializeCache(cachePath);
		// Unity's global write target changes, so later bundle downloads are stored in this cache.
		Caching.currentCacheForWriting = c;
		return c;
	}

	public void ClearCache(string cachePath) {
		string subDirectoryPath = Path.Combine(Application.persistentDataPath, cachePath);
		if (CacheExists(subDirectoryPath)) {
			Cache c = Caching.GetCacheByPath(subDirectoryPath);
			c.ClearCache();
		}
	}

	public void RemoveCache(string cachePath) {

		string subDirectoryPath = Path.Combine(Application.persistentDataPath, cachePath);
		// The cache is unregistered from Unity before its folder is deleted.
		if (CacheExists(subDirectoryPath)) {
			Cache c = Caching.GetCacheByPath(subDirectoryPath);
			Caching.RemoveCache(c);
		}

		DirectoryInfo di = new DirectoryInfo(subDirectoryPath);
		if (di.Exists) {
			Debug.Log("Deleting cache subdirectory " + subDirectoryPath);
			di.Delete(true /*recursive*/);
		}

		if (caches.ContainsKey(cachePath)) {
			caches.Remove(cachePath);
		}

	}

	public void PurgeCache() {
		List<string> registeredCachePaths = new List<string>();
		Caching.GetAllCachePaths(registeredCachePaths);
		// ClearCache and RemoveCache combine cp with the data path; if cp is rooted, Path.Combine
		// returns it unchanged.
		foreach (string cp in registeredCachePaths.AsReadOnly()) {
			ClearCache(cp);
			RemoveCache(cp);
		}
		Caching.ClearCache();
		caches.Clear();
	}

	public bool CacheExists(string cachePath) {
		// The shared static list is filled, searched, then cleared, so no paths carry over to the
		// next call.
		Caching.GetAllCachePaths(_cPaths);
		bool exists = _cPaths.Contains(cachePath);
		_cPaths.Clear();
		return exists;
	}


}
