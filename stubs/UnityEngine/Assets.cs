// Stand-in for the engine's assets: ScriptableObject, Resources (objects the host registers, and
// JSON or text files in the Resources folder), AssetBundle and AssetBundleManifest in the
// stand-in's own plain format, and Hash128.
//
// A bundle file is JSON: {"name": "...", "assets": [{"name": "...", "type": "Full.Type.Name",
// "value": {fields}}, {"name": "...", "text": "..."}], "scenes": ["SceneName", ...]}. An asset with
// "text" is a TextAsset; a manifest bundle holds an asset of type UnityEngine.AssetBundleManifest
// whose value is {"bundles": {"name": {"hash": "32 hex digits", "dependencies": ["name", ...]}}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong high, low;
        public Hash128(ulong high, ulong low) { this.high = high; this.low = low; }
        public static Hash128 Parse(string hex)
        {
            hex = (hex ?? "").Trim().PadRight(32, '0');
            try { return new Hash128(Convert.ToUInt64(hex.Substring(0, 16), 16), Convert.ToUInt64(hex.Substring(16, 16), 16)); }
            catch (FormatException) { return new Hash128(); }
        }
        public override string ToString() { return high.ToString("x16") + low.ToString("x16"); }
        public bool Equals(Hash128 o) { return high == o.high && low == o.low; }
        public override bool Equals(object o) { return o is Hash128 h && Equals(h); }
        public override int GetHashCode() { return high.GetHashCode() ^ low.GetHashCode(); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    /// <summary>Reads the stand-in's asset JSON into objects of the types it names.</summary>
    public static class AssetData
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public static Type FindType(string fullName)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        public static Object Read(JsonElement entry)
        {
            var name = entry.TryGetProperty("name", out var n) ? n.GetString() : "";
            if (entry.TryGetProperty("text", out var text)) return new TextAsset(text.GetString()) { name = name };
            var typeName = entry.GetProperty("type").GetString();
            var type = FindType(typeName);
            if (type == null) throw new InvalidDataException("unknown asset type " + typeName);
            var obj = entry.TryGetProperty("value", out var value)
                ? (Object)JsonSerializer.Deserialize(value.GetRawText(), type, options)
                : (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            return obj;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        /// <summary>The Resources folder the data files are read from (shipped beside the program).</summary>
        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>An object that the host provides under a resources path (a prefab, say).</summary>
        public static void Register(string path, Object obj) { registered[path] = obj; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var r))
            {
                if (type.IsInstanceOfType(r)) return r;
                if (r is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            }
            var json = Path.Combine(Folder, path + ".json");
            if (File.Exists(json))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(json)))
                {
                    var obj = AssetData.Read(doc.RootElement);
                    return type.IsInstanceOfType(obj) ? obj : null;
                }
            }
            var txt = Path.Combine(Folder, path + ".txt");
            if (File.Exists(txt) && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllText(txt)) { name = Path.GetFileName(path) };
            return null;
        }

        /// <summary>Every asset of the type in a folder of the Resources folder, in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Folder, path);
            if (!Directory.Exists(folder)) return new T[0];
            // Only .json files are listed, so a .txt file that Load would return as a TextAsset is
            // left out, unlike Unity, whose LoadAll also returns text assets.
            return Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)) as T).Where(a => a != null).ToArray();
        }

        /// <summary>
        /// The body is empty here, unlike Unity, where this frees the asset's memory until it is
        /// loaded again.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public class AssetBundleManifest : Object
    {
        public class Entry
        {
            public string hash;
            public string[] dependencies = new string[0];
        }
        public Dictionary<string, Entry> bundles = new Dictionary<string, Entry>();

        public string[] GetAllAssetBundles() { return bundles.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray(); }
        public string[] GetAllAssetBundlesWithVariant() { return GetAllAssetBundles().Where(b => b.Contains(".")).ToArray(); }
        public Hash128 GetAssetBundleHash(string name) { return bundles.TryGetValue(name, out var e) ? Hash128.Parse(e.hash) : new Hash128(); }
        public string[] GetAllDependencies(string name) { return bundles.TryGetValue(name, out var e) ? e.dependencies ?? new string[0] : new string[0]; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return allAssets.FirstOrDefault(); } }
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly List<Object> assets = new List<Object>();
        // An asset listed with "names" stands under each of them as well.
        readonly Dictionary<string, Object> aliases = new Dictionary<string, Object>();
        readonly List<string> scenes = new List<string>();

        static AssetBundle() { Engine.Resetting += () => loaded.Clear(); }

        /// <summary>Reads a bundle file of the stand-in's format; null (with an error logged) when it
        /// is not one, or when a bundle of that name is loaded already.</summary>
        public static AssetBundle FromBytes(byte[] data)
        {
            AssetBundle bundle;
            try
            {
                using (var doc = JsonDocument.Parse(data))
                {
                    var root = doc.RootElement;
                    bundle = new AssetBundle { name = root.GetProperty("name").GetString() };
                    if (root.TryGetProperty("assets", out var assets))
                        foreach (var a in assets.EnumerateArray())
                        {
                            var asset = AssetData.Read(a);
                            bundle.assets.Add(asset);
                            if (a.TryGetProperty("names", out var names))
                                foreach (var alias in names.EnumerateArray()) bundle.aliases[alias.GetString()] = asset;
                        }
                    if (root.TryGetProperty("scenes", out var scenes))
                        foreach (var s in scenes.EnumerateArray()) bundle.scenes.Add(s.GetString());
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle: " + e.Message);
                return null;
            }
            if (loaded.Any(b => b.name == bundle.name))
            {
                Debug.LogError("The AssetBundle '" + bundle.name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(bundle);
            return bundle;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToArray(); }

        public string[] GetAllAssetNames() { return assets.Select(a => a.name).Concat(aliases.Keys).ToArray(); }
        public bool Contains(string name) { return assets.Any(a => a.name == name) || aliases.ContainsKey(name); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            return assets.FirstOrDefault(a => a.name == name && type.IsInstanceOfType(a))
                ?? (aliases.TryGetValue(name, out var alias) && type.IsInstanceOfType(alias) ? alias : null);
        }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type) { return assets.Where(type.IsInstanceOfType).ToArray(); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The asset is looked up and set on the request at once, when the call is made,
            // whereas Unity loads it in the background and fills the request when it completes.
            var r = new AssetBundleRequest { allAssets = new[] { LoadAsset(name, type) }.Where(a => a != null).ToArray() };
            AsyncOperation.Track(r);
            return r;
        }
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            var r = new AssetBundleRequest { allAssets = LoadAllAssets(type) };
            AsyncOperation.Track(r);
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects) foreach (var a in assets) a.destroyed = true;
        }
    }
}
