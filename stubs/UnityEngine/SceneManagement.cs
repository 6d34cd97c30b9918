// Stand-in for the engine's scene management: scenes come from the builders that the host
// registers; loads (single or additive) happen at the end of the frame, async loads over frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal static readonly List<AsyncOperation> Pending = new List<AsyncOperation>();
        internal Action onActivate;
        internal float step = 0.3f;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Handlers added after the operation has finished are never called here; Unity calls such
        /// a handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal static AsyncOperation Begin(Action onActivate)
        {
            var op = new AsyncOperation { onActivate = onActivate };
            Pending.Add(op);
            return op;
        }

        internal static void Track(AsyncOperation op) { Pending.Add(op); }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            Pending.Remove(this);
            completed?.Invoke(this);
        }

        internal static void Tick()
        {
            foreach (var op in Pending.ToArray())
            {
                if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + op.step); continue; }
                if (!op.allowSceneActivation) continue;
                op.onActivate?.Invoke();
                op.Complete();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public int handle { get { return data?.handle ?? 0; } }
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects() { return Engine.Roots(this).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, bool>> requests = new List<KeyValuePair<string, bool>>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Clear()
        {
            requests.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        internal static int BuildIndex(string name) { return Engine.SceneNames.ToList().IndexOf(name); }

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneData); }
        public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.FirstOrDefault(s => s.name == name)); }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.loaded) throw new ArgumentException("SceneManager.SetActiveScene failed; scene is not loaded and therefore cannot be set active");
            Engine.SetActive(scene.data);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { requests.Add(new KeyValuePair<string, bool>(sceneName, mode == LoadSceneMode.Additive)); }
        public static void LoadScene(int index) { LoadScene(Engine.SceneNames.ElementAt(index)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return AsyncOperation.Begin(() => Engine.LoadNow(sceneName, mode == LoadSceneMode.Additive));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = AsyncOperation.Begin(() => Engine.UnloadNow(scene.data));
            op.step = 1f;
            return op;
        }
        /// <summary>
        /// Always returns true here; Unity's UnloadScene returns whether the scene was unloaded.
        /// </summary>
        public static bool UnloadScene(string sceneName) { Engine.UnloadNow(GetSceneByName(sceneName).data); return true; }

        internal static void ProcessRequests()
        {
            foreach (var r in requests.ToArray())
            {
                requests.Remove(r);
                Engine.LoadNow(r.Key, r.Value);
            }
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void RaiseActiveChanged(Scene a, Scene b) { activeSceneChanged?.Invoke(a, b); }
    }
}
