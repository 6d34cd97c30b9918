// Stand-in for the engine's runtime: the object registry, script life (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy, in script execution order), the frame loop on a virtual clock,
// Instantiate as a deep copy, Destroy at the end of the frame, and the scenes that the host builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.Hosting
{
    public class SceneData
    {
        static int nextHandle = 1;
        public readonly string name;
        public readonly int handle = nextHandle++;
        internal bool live;
        internal bool loaded;
        internal SceneData(string name) { this.name = name; }
    }

    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by exactly this step, so Time.deltaTime is always 1/60 s
        /// here, where the engine's frame time follows the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static readonly List<Func<bool>> pollers = new List<Func<bool>>();
        static SceneData building;
        static SceneData ddol;
        internal static readonly SceneData Assets = new SceneData("(assets)");
        static int suspended;
        static float fixedAccumulator;
        static EngineSynchronizationContext mainThread = new EngineSynchronizationContext();

        internal static SceneData ActiveSceneData;
        internal static readonly Coroutines Coroutines = new Coroutines();
        internal static readonly Invokes Invokes = new Invokes();

        /// <summary>Where Debug output goes (stdout by default; tests capture it).</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Called once a frame after LateUpdate (the host and library stand-ins hook here).</summary>
        public static event Action FrameEnded;
        /// <summary>Raised at the start of Reset, so that stand-ins clear their own state.</summary>
        public static event Action Resetting;

        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
        public static bool HasScene(string name) { return builders.ContainsKey(name); }
        public static IEnumerable<string> SceneNames { get { return builders.Keys; } }

        /// <summary>Clears every object, scene, timer and input state, and reads PlayerPrefs again.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var g in objects.ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); scenes.Clear(); destroyQueue.Clear(); delayedDestroys.Clear(); endOfFrame.Clear(); pollers.Clear();
            Coroutines.Clear(); Invokes.Clear(); SceneManager.Clear(); AsyncOperation.Pending.Clear();
            ddol = null; ActiveSceneData = null; building = null; suspended = 0; fixedAccumulator = 0;
            FrameEnded = null;
            Application.OpenedUrls.Clear();
            Time.ResetClock();
            HostInput.Reset();
            PlayerPrefs.Load();
            Physics2D.Reset();
            // The random generator gets the same seed after every Reset, so runs repeat exactly;
            // the engine seeds it differently at each launch.
            Random.InitState(12345);
            Screen.orientation = ScreenOrientation.AutoRotation;
            mainThread = new EngineSynchronizationContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(mainThread);
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            g.sceneData = building ?? ActiveSceneData ?? DefaultScene();
        }

        static SceneData DefaultScene()
        {
            var sd = new SceneData("Untitled") { live = true, loaded = true };
            scenes.Add(sd);
            ActiveSceneData = sd;
            return sd;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && g.sceneData != Assets).ToArray(); }
        public static IEnumerable<GameObject> Roots(Scene scene)
        {
            return objects.Where(g => !g.destroyed && g.tr.parentTr == null && g.sceneData == scene.data).ToArray();
        }
        public static IEnumerable<GameObject> AllRoots()
        {
            return objects.Where(g => !g.destroyed && g.tr.parentTr == null && g.sceneData != null && g.sceneData.live).ToArray();
        }

        /// <summary>Makes a prefab: an object kept as an asset, never live, that Instantiate copies.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            SetSceneRecursive(g, Assets);
            return g;
        }

        internal static void SetSceneRecursive(GameObject g, SceneData sd)
        {
            Walk(g, x => { x.sceneData = sd; return true; });
        }

        internal static void Walk(GameObject g, Func<GameObject, bool> visit)
        {
            if (!visit(g)) return;
            foreach (var c in g.tr.children.ToArray()) if (!c.destroyed) Walk(c.go, visit);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            Sync(c.go);
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (g.activeInHierarchy != wasActive) Sync(g);
        }

        internal static void EnabledChanged(Behaviour b) { Sync(b.go); }

        public static void Suspend() { suspended++; }
        /// <summary>Ends a Suspend; the objects under scope (all objects when null) come to life.</summary>
        public static void Resume(GameObject scope = null) { if (--suspended == 0) Sync(scope); }

        /// <summary>Brings scripts in line with their objects' state: OnDisable for those that went
        /// inactive, then Awake and OnEnable for those that became active, in script order.</summary>
        static void Sync(GameObject under)
        {
            if (suspended > 0) return;
            IEnumerable<MonoBehaviour> scope;
            if (under == null) scope = behaviours.ToArray();
            else { var l = new List<MonoBehaviour>(); Walk(under, g => { l.AddRange(g.components.OfType<MonoBehaviour>()); return true; }); scope = l; }
            var list = scope.Where(b => !b.destroyed).ToList();
            foreach (var b in list)
            {
                if (b.enabledCalled && !b.isActiveAndEnabled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                    if (!b.go.activeInHierarchy) Coroutines.StopAll(b);
                }
            }
            foreach (var b in Ordered(list))
            {
                if (b.destroyed || !b.go.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (!b.enabledCalled && b.isActiveAndEnabled) { b.enabledCalled = true; Call(b, "OnEnable"); }
            }
        }

        static IEnumerable<MonoBehaviour> Ordered(IEnumerable<MonoBehaviour> list)
        {
            // Scripts with the same execution order run in the order of their id here, a fixed
            // order that the engine does not promise.
            return list.OrderBy(b => ExecutionOrder(b.GetType())).ThenBy(b => b.id).ToArray();
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        public static int ExecutionOrder(Type t)
        {
            if (orders.TryGetValue(t, out var o)) return o;
            // Only the DefaultExecutionOrder attribute sets a script's order here; the engine also
            // takes the order set in the project's Script Execution Order settings.
            var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
            return orders[t] = a == null ? 0 : a.order;
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static MethodInfo FindMethod(Type t, string name)
        {
            var key = t.FullName + ":" + name;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(All).Where(mi => mi.Name == name).OrderByDescending(mi => mi.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        /// <summary>Calls a message on a script if it has it; an exception is logged and the frame goes on.</summary>
        public static void Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(b, ps.Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator is run as a coroutine here, Awake and
                // Update included, where the engine refuses to run Awake, Update, LateUpdate or
                // FixedUpdate as coroutines.
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }

        internal static void SendMessage(GameObject g, string name, object value, bool broadcast)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Call(b, name, value);
            if (broadcast) foreach (var c in g.tr.children.ToArray()) if (c.go.activeInHierarchy) SendMessage(c.go, name, value, true);
        }

        /// <summary>Sends a physics message to the scripts of an object (disabled scripts get them too).</summary>
        internal static void SendPhysics(GameObject g, string name, object arg)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) if (!b.destroyed) Call(b, name, arg);
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame of 1/60 s of virtual time.</summary>
        public static void Step()
        {
            if (ActiveSceneData == null) DefaultScene();
            Time.BeginFrame(FrameTime);
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                StartPending();
                foreach (var b in Running()) Call(b, "FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            foreach (var p in pollers.ToArray()) if (p()) pollers.Remove(p);
            mainThread.Run();
            StartPending();
            foreach (var b in Running()) Call(b, "Update");
            Invokes.Tick();
            Coroutines.Tick(false);
            AsyncOperation.Tick();
            foreach (var b in Running()) Call(b, "LateUpdate");
            FrameEnded?.Invoke();
            Coroutines.Tick(true);
            foreach (var a in endOfFrame.ToArray()) { endOfFrame.Remove(a); a(); }
            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
                if (delayedDestroys[i].Key <= Time.time) { destroyQueue.Add(delayedDestroys[i].Value); delayedDestroys.RemoveAt(i); }
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            SceneManager.ProcessRequests();
            HostInput.EndFrame();
        }

        /// <summary>Runs frames for that much virtual time.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Starts a coroutine whose exception goes to onError instead of the log.</summary>
        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Action<Exception> onError)
        {
            return Coroutines.Start(owner, routine, onError);
        }

        /// <summary>Checks a condition once a frame, before Update, until it answers true (for
        /// answers that arrive on a later frame).</summary>
        public static void Poll(Func<bool> done) { pollers.Add(done); }

        static MonoBehaviour[] Running()
        {
            return Ordered(behaviours.Where(b => !b.destroyed && b.started && b.isActiveAndEnabled)).ToArray();
        }

        static void StartPending()
        {
            foreach (var b in Ordered(behaviours.Where(b => !b.destroyed && !b.started && b.awoken && b.isActiveAndEnabled)))
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static SceneData DdolScene
        {
            get
            {
                if (ddol == null) { ddol = new SceneData("DontDestroyOnLoad") { live = true, loaded = true }; }
                return ddol;
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            if (g == null) return;
            // Called on a child object or its component, this moves the child's whole root tree
            // into the kept scene, where the engine warns that only root objects can be kept and
            // keeps nothing.
            SetSceneRecursive(g.tr.root.go, DdolScene);
        }

        internal static SceneData LoadNow(string name, bool additive)
        {
            if (!builders.TryGetValue(name, out var builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            if (!additive) foreach (var s in scenes.ToArray()) UnloadNow(s);
            var sd = new SceneData(name) { loaded = true };
            scenes.Add(sd);
            var previous = ActiveSceneData;
            if (!additive || previous == null) ActiveSceneData = sd;
            building = sd;
            Suspend();
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = null; }
            sd.live = true;
            Resume();
            SceneManager.RaiseLoaded(new Scene(sd), additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            if (ActiveSceneData != previous) SceneManager.RaiseActiveChanged(new Scene(previous), new Scene(ActiveSceneData));
            return sd;
        }

        internal static void UnloadNow(SceneData sd)
        {
            if (sd == null || !scenes.Contains(sd)) return;
            foreach (var g in objects.Where(g => !g.destroyed && g.sceneData == sd && g.tr.parentTr == null).ToArray()) DestroyNow(g);
            sd.live = false; sd.loaded = false;
            scenes.Remove(sd);
            if (ActiveSceneData == sd) ActiveSceneData = scenes.FirstOrDefault();
            SceneManager.RaiseUnloaded(new Scene(sd));
        }

        internal static void SetActive(SceneData sd)
        {
            var previous = ActiveSceneData;
            ActiveSceneData = sd;
            if (previous != sd) SceneManager.RaiseActiveChanged(new Scene(previous), new Scene(sd));
        }

        // ---------------------------------------------------------------- instantiate and destroy

        internal static T Instantiate<T>(T original, Vector3? pos, Quaternion? rot, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null) return (T)original.CloneShallow();
            Suspend();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            try
            {
                copy = CloneTree(src, null, map);
                copy.name = src.name + "(Clone)";
                SetSceneRecursive(copy, building ?? ActiveSceneData ?? DefaultScene());
                foreach (var kv in map.ToArray()) if (kv.Value is Component c) RemapFields(c, map);
                if (parent != null) copy.tr.SetParent(parent, false);
                if (pos.HasValue) copy.tr.position = pos.Value;
                if (rot.HasValue) copy.tr.rotation = rot.Value;
            }
            finally { Resume(copy); }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            g.activeSelfFlag = src.activeSelfFlag;
            objects.Add(g);
            map[src] = g;
            foreach (var comp in src.components)
            {
                if (comp.destroyed) continue;
                var c = (Component)comp.CloneShallow();
                c.go = g;
                g.components.Add(c);
                map[comp] = c;
                if (c is Transform t)
                {
                    g.tr = t;
                    t.children = new List<Transform>();
                    t.parentTr = parent;
                    if (parent != null) parent.children.Add(t);
                }
                if (c is MonoBehaviour mb)
                {
                    mb.awoken = mb.started = mb.enabledCalled = false;
                    mb.routines = new List<Coroutine>();
                    behaviours.Add(mb);
                }
                if (c is ICloneHook h) h.AfterClone();
            }
            foreach (var child in src.tr.children) if (!child.destroyed) CloneTree(child.go, g.tr, map);
            return g;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (var t = target.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    var v = f.GetValue(target);
                    var nv = Remap(v, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
                }
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Delegate d) return RemapDelegate(d, map);
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            var type = v.GetType();
            if (v is Array arr)
            {
                if (type.GetElementType().IsPrimitive) { var copy = (Array)arr.Clone(); map[v] = copy; return copy; }
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var e in (IList)v) list.Add(Remap(e, map));
                return list;
            }
            if (!type.IsValueType && type.IsSerializable && !type.Assembly.FullName.StartsWith("System") && !type.Assembly.FullName.StartsWith("mscorlib"))
            {
                var copy = memberwiseClone.Invoke(v, null);
                map[v] = copy;
                if (copy is ICloneHook h) h.AfterClone();
                RemapFields(copy, map);
                return copy;
            }
            return v;
        }

        /// <summary>A handler wired to a script inside the copied objects is wired to its copy, as the
        /// editor's persistent listeners are.</summary>
        static object RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            var parts = d.GetInvocationList();
            if (!parts.Any(p => p.Target != null && map.ContainsKey(p.Target))) return d;
            return Delegate.Combine(parts.Select(p => p.Target != null && map.TryGetValue(p.Target, out var to)
                ? Delegate.CreateDelegate(p.GetType(), to, p.Method) : p).ToArray());
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Walk(g, x => { all.Add(x); return true; });
                bool wasActive = g.activeInHierarchy;
                if (wasActive) { g.activeSelfFlag = false; Sync(g); g.activeSelfFlag = true; }
                foreach (var x in all)
                    foreach (var b in x.components.OfType<MonoBehaviour>().ToArray())
                        if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
                if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr);
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) { c.destroyed = true; if (c is MonoBehaviour b) { behaviours.Remove(b); Coroutines.StopAll(b); Invokes.Cancel(b, null); } }
                    objects.Remove(x);
                }
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b); Coroutines.StopAll(b); Invokes.Cancel(b, null);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            foreach (var g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || true)) yield return c;
            }
        }

        /// <summary>Finds an active object by name, or by a path from a scene root ("Canvas/Panel/Button").</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            if (slash > 0)
            {
                var rootName = path.Substring(0, slash);
                foreach (var r in AllRoots())
                {
                    if (r.name != rootName) continue;
                    var t = r.tr.Find(path.Substring(slash + 1));
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            return LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    /// <summary>Lets a stand-in component fix up its own state after Instantiate copied it.</summary>
    public interface ICloneHook { void AfterClone(); }
}
