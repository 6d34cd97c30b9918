// Stand-in for the engine's asset-bundle cache: caches are folders (under the data folder, as the
// code chooses them); a cached bundle is kept as <cache>/<bundle name>/<hash>/__data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
    /// <summary>
    /// Caches live in a static list that Engine.Resetting empties. AddCache registers a folder and
    /// makes it the write target when none is set. Find takes the first cache, in list order, that
    /// holds the bundle's file, and Store writes only into the write target.
    /// </summary>
    public struct CachedAssetBundle
    {
        public string name;
        public Hash128 hash;
        public CachedAssetBundle(string name, Hash128 hash) { this.name = name; this.hash = hash; }
    }

    public struct Cache : IEquatable<Cache>
    {
        internal string folder;
        public string path { get { return folder; } }
        public bool valid { get { return folder != null && Caching.Registered(folder); } }
        public bool ready { get { return valid; } }
        /// <summary>
        /// This delay and the storage limit below are only stored and never read, so nothing
        /// expires or is evicted as in Unity's cache.
        /// </summary>
        public int expirationDelay { get; set; }
        public long maximumAvailableStorageSpace { get; set; }
        public bool ClearCache()
        {
            if (folder == null || !Directory.Exists(folder)) return false;
            foreach (var d in Directory.GetDirectories(folder)) Directory.Delete(d, true);
            return true;
        }
        internal string DataPath(CachedAssetBundle b) { return Path.Combine(folder, b.name.Replace('/', Path.DirectorySeparatorChar), b.hash.ToString(), "__data"); }
        public bool Equals(Cache o) { return folder == o.folder; }
        public override bool Equals(object o) { return o is Cache c && Equals(c); }
        public override int GetHashCode() { return folder == null ? 0 : folder.GetHashCode(); }
        public static bool operator ==(Cache a, Cache b) { return a.Equals(b); }
        public static bool operator !=(Cache a, Cache b) { return !a.Equals(b); }
    }

    public static class Caching
    {
        static readonly List<Cache> caches = new List<Cache>();
        static Cache writing;

        static Caching() { Engine.Resetting += () => { caches.Clear(); writing = default(Cache); }; }

        internal static bool Registered(string folder) { return caches.Any(c => c.folder == folder); }

        public static bool ready { get { return true; } }
        public static Cache currentCacheForWriting { get { return writing; } set { writing = value; } }

        public static Cache AddCache(string cachePath)
        {
            Directory.CreateDirectory(cachePath);
            var c = new Cache { folder = cachePath };
            if (!Registered(cachePath)) caches.Add(c);
            if (writing.folder == null) writing = c;
            return c;
        }
        public static Cache GetCacheByPath(string cachePath) { return caches.FirstOrDefault(c => c.folder == cachePath); }
        public static bool RemoveCache(Cache cache)
        {
            if (writing.folder == cache.folder) writing = default(Cache);
            return caches.RemoveAll(c => c.folder == cache.folder) > 0;
        }
        public static void GetAllCachePaths(List<string> cachePaths) { cachePaths.AddRange(caches.Select(c => c.folder)); }
        public static bool ClearCache() { foreach (var c in caches) c.ClearCache(); return true; }

        internal static string Find(CachedAssetBundle b)
        {
            return caches.Select(c => c.DataPath(b)).FirstOrDefault(File.Exists);
        }
        internal static void Store(CachedAssetBundle b, byte[] data)
        {
            if (writing.folder == null) return;
            var file = writing.DataPath(b);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
        }

        public static bool IsVersionCached(CachedAssetBundle b) { return Find(b) != null; }
        public static bool MarkAsUsed(CachedAssetBundle b)
        {
            var file = Find(b);
            if (file == null) return false;
            File.SetLastWriteTimeUtc(file, DateTime.UtcNow);
            return true;
        }
        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            foreach (var c in caches)
            {
                var dir = Path.Combine(c.folder, assetBundleName.Replace('/', Path.DirectorySeparatorChar));
                if (!Directory.Exists(dir)) continue;
                foreach (var d in Directory.GetDirectories(dir))
                    if (File.Exists(Path.Combine(d, "__data"))) outCachedVersions.Add(Hash128.Parse(Path.GetFileName(d)));
            }
        }
    }
}
