// Stand-in for the Zenject dependency-injection library (the 5.x surface the code calls):
// [Inject] fields, properties, methods and constructor parameters (with ids); bindings to types,
// instances, new components, sub-containers and factories, with conditions; singletons shared per
// concrete type; declared signals with Fire/Listen/Unlisten/Listeners and BindSignal handlers;
// installers; and the project, scene and game-object contexts with their IInitializable and
// IDisposable lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Hosting;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectOptionalAttribute : InjectAttribute { public InjectOptionalAttribute() { Optional = true; } }

    public class ZenjectException : Exception { public ZenjectException(string message) : base(message) { } }

    public interface IInitializable { void Initialize(); }
    public interface IValidatable { void Validate(); }
    public interface IFactory<TParam, TValue> { TValue Create(TParam param); }

    /// <summary>What is being injected: the type of the object that receives it.</summary>
    public class InjectContext
    {
        public Type ObjectType { get; internal set; }
        public Type MemberType { get; internal set; }
        public object Identifier { get; internal set; }
        public DiContainer Container { get; internal set; }
    }

    internal class Provider
    {
        public Type concrete;
        public bool single;
        public bool made;
        public object instance;
        public Func<DiContainer, InjectContext, object> create;
    }

    internal class Binding
    {
        public Type contract;
        public object id;
        public Func<InjectContext, bool> condition;
        public Provider provider;
    }

    public class ConcreteBinder
    {
        internal readonly DiContainer container;
        internal readonly List<Binding> bindings;
        internal Provider Provider { get { return bindings[0].provider; } }
        internal ConcreteBinder(DiContainer container, List<Binding> bindings) { this.container = container; this.bindings = bindings; }

        public ConcreteBinder To<TConcrete>() { return To(typeof(TConcrete)); }
        public ConcreteBinder To(Type concrete) { Provider.concrete = concrete; return this; }
        public ConcreteBinder WithId(object id) { foreach (var b in bindings) b.id = id; return this; }
        public ConcreteBinder AsSingle() { Provider.single = true; return this; }
        /// <summary>
        /// The id is ignored, so this is plain AsSingle; in Zenject, bindings given the same id
        /// share one instance.
        /// </summary>
        public ConcreteBinder AsSingle(object id) { return AsSingle(); }
        public ConcreteBinder When(Func<InjectContext, bool> condition) { foreach (var b in bindings) b.condition = condition; return this; }
        public ConcreteBinder WhenInjectedInto<T>() { return When(c => c.ObjectType != null && typeof(T).IsAssignableFrom(c.ObjectType)); }
        public ConcreteBinder WhenNotInjectedInto<T>() { return When(c => c.ObjectType == null || !typeof(T).IsAssignableFrom(c.ObjectType)); }

        public ConcreteBinder FromInstance(object instance)
        {
            Provider.single = true; Provider.made = true; Provider.instance = instance;
            container.QueueInject(instance);
            return this;
        }

        string group;
        public ConcreteBinder FromNewComponentOnNewGameObject()
        {
            Provider.create = (c, ctx) =>
            {
                var go = new GameObject(Provider.concrete.Name);
                if (group != null) go.transform.SetParent(c.Group(group), false);
                else if (c.ContextTransform != null) go.transform.SetParent(c.ContextTransform, false);
                var component = go.AddComponent(Provider.concrete);
                c.Inject(component);
                return component;
            };
            return this;
        }
        public ConcreteBinder UnderTransformGroup(string groupName) { group = groupName; return this; }

        public SubContainerBinder FromSubContainerResolve() { return new SubContainerBinder(this); }
    }

    public class SubContainerBinder
    {
        readonly ConcreteBinder binder;
        internal SubContainerBinder(ConcreteBinder binder) { this.binder = binder; }

        /// <summary>A child container filled by the method; the contract is resolved from it.</summary>
        public ConcreteBinder ByMethod(Action<DiContainer> installMethod)
        {
            var contract = binder.bindings[0].contract;
            DiContainer sub = null;
            binder.Provider.create = (c, ctx) =>
            {
                if (sub == null)
                {
                    sub = new DiContainer(c) { ContextTransform = c.ContextTransform };
                    installMethod(sub);
                    sub.Finish();
                }
                return sub.Resolve(contract, null, false, ctx);
            };
            return binder;
        }
    }

    public class FactoryBinder<TParam, TValue>
    {
        readonly ConcreteBinder binder;
        internal Func<DiContainer, TParam, TValue> create;
        internal FactoryBinder(ConcreteBinder binder, Func<DiContainer, TParam, TValue> create) { this.binder = binder; this.create = create; }

        public FactoryBinder<TParam, TValue> WithId(object id) { binder.WithId(id); return this; }

        public FactoryBinder<TParam, TValue> FromIFactoryResolve() { return FromIFactoryResolve(null); }
        public FactoryBinder<TParam, TValue> FromIFactoryResolve(object id)
        {
            create = (c, p) => ((IFactory<TParam, TValue>)c.Resolve(typeof(IFactory<TParam, TValue>), id, false, null)).Create(p);
            return this;
        }

        public FactorySubContainerBinder<TParam, TValue> FromSubContainerResolve() { return new FactorySubContainerBinder<TParam, TValue>(this); }
    }

    public class FactorySubContainerBinder<TParam, TValue>
    {
        readonly FactoryBinder<TParam, TValue> binder;
        internal FactorySubContainerBinder(FactoryBinder<TParam, TValue> binder) { this.binder = binder; }

        /// <summary>Each Create makes a copy of the prefab with its GameObjectContext, whose installers
        /// get the factory's argument, and resolves the value from that context.</summary>
        public FactoryBinder<TParam, TValue> ByNewPrefab(UnityEngine.Object prefab)
        {
            binder.create = (c, p) =>
            {
                Engine.Suspend();
                GameObject go = null;
                GameObjectContext context;
                try
                {
                    go = (GameObject)UnityEngine.Object.Instantiate(prefab);
                    context = go.GetComponent<GameObjectContext>();
                    context.Install(c, new object[] { p });
                }
                finally { Engine.Resume(go); }
                return (TValue)context.Container.Resolve(typeof(TValue), null, false, null);
            };
            return binder;
        }
    }

    public class SignalHandlerBinder
    {
        readonly DiContainer container;
        readonly Type signal;
        internal SignalHandlerBinder(DiContainer container, Type signal) { this.container = container; this.signal = signal; }
        internal SignalHandlerBinder Handler(Delegate handler) { container.handlers.Add(new KeyValuePair<Type, Delegate>(signal, handler)); return this; }
        /// <summary>
        /// Does nothing here, because an object made through To&lt;THandler&gt; is already made
        /// once per binding; in Zenject this call chooses how the handler object is shared.
        /// </summary>
        public void AsSingle() { }
    }

    public class SignalBinder<TSignal> where TSignal : Signal<TSignal>
    {
        readonly SignalHandlerBinder binder;
        internal SignalBinder(DiContainer c) { binder = new SignalHandlerBinder(c, typeof(TSignal)); }
        public SignalHandlerBinder To(Action handler) { return binder.Handler(handler); }
    }

    public class SignalBinder<TParam1, TParam2, TSignal> where TSignal : Signal<TParam1, TParam2, TSignal>
    {
        readonly DiContainer container;
        readonly SignalHandlerBinder binder;
        internal SignalBinder(DiContainer c) { container = c; binder = new SignalHandlerBinder(c, typeof(TSignal)); }
        public SignalHandlerBinder To(Action<TParam1, TParam2> handler) { return binder.Handler(handler); }
        /// <summary>The handler object is made once by the container and passed to the method.</summary>
        public SignalHandlerBinder To<THandler>(Action<THandler, TParam1, TParam2> method)
        {
            object made = null;
            Action<TParam1, TParam2> handler = (a, b) =>
            {
                if (made == null) made = container.Instantiate(typeof(THandler));
                method((THandler)made, a, b);
            };
            return binder.Handler(handler);
        }
    }

    public class SignalBinder<TParam1, TParam2, TParam3, TSignal> where TSignal : Signal<TParam1, TParam2, TParam3, TSignal>
    {
        readonly SignalHandlerBinder binder;
        internal SignalBinder(DiContainer c) { binder = new SignalHandlerBinder(c, typeof(TSignal)); }
        public SignalHandlerBinder To(Action<TParam1, TParam2, TParam3> handler) { return binder.Handler(handler); }
    }

    public class DiContainer
    {
        readonly List<Binding> bindings = new List<Binding>();
        readonly Dictionary<Type, object> singlesByConcrete = new Dictionary<Type, object>();
        readonly List<object> pendingInjects = new List<object>();
        internal readonly List<Binding> nonLazy = new List<Binding>();
        internal readonly List<KeyValuePair<Type, Delegate>> handlers = new List<KeyValuePair<Type, Delegate>>();
        readonly List<KeyValuePair<object, Delegate>> listening = new List<KeyValuePair<object, Delegate>>();
        public DiContainer ParentContainer { get; private set; }
        /// <summary>The transform of this container's context (new objects and groups go under it).</summary>
        public Transform ContextTransform { get; internal set; }

        public DiContainer() { }
        public DiContainer(DiContainer parent) { ParentContainer = parent; }

        public ConcreteBinder Bind<TContract>() { return Bind(typeof(TContract)); }
        public ConcreteBinder Bind(params Type[] contracts)
        {
            var provider = new Provider { concrete = contracts[0] };
            var list = contracts.Select(c => new Binding { contract = c, provider = provider }).ToList();
            bindings.AddRange(list);
            return new ConcreteBinder(this, list);
        }
        public ConcreteBinder BindInstance<T>(T instance) { return Bind<T>().FromInstance(instance); }
        public ConcreteBinder BindInterfacesAndSelfTo<T>() { return Bind(new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray()).To<T>(); }

        public FactoryBinder<TParam, TValue> BindFactory<TParam, TValue, TFactory>() where TFactory : Factory<TParam, TValue>
        {
            var binder = Bind<TFactory>().AsSingle();
            var factory = new FactoryBinder<TParam, TValue>(binder, (c, p) => c.Instantiate<TValue>(new object[] { p }));
            binder.Provider.create = (c, ctx) =>
            {
                var f = (TFactory)Activator.CreateInstance(typeof(TFactory), true);
                f.create = p => factory.create(c, p);
                return f;
            };
            return factory;
        }

        public void DeclareSignal<TSignal>() { Bind<TSignal>().AsSingle(); }
        public SignalBinder<TSignal> BindSignal<TSignal>() where TSignal : Signal<TSignal> { return new SignalBinder<TSignal>(this); }
        public SignalBinder<T1, T2, TSignal> BindSignal<T1, T2, TSignal>() where TSignal : Signal<T1, T2, TSignal> { return new SignalBinder<T1, T2, TSignal>(this); }
        public SignalBinder<T1, T2, T3, TSignal> BindSignal<T1, T2, T3, TSignal>() where TSignal : Signal<T1, T2, T3, TSignal> { return new SignalBinder<T1, T2, T3, TSignal>(this); }

        internal void QueueInject(object instance) { if (instance != null) pendingInjects.Add(instance); }

        internal Transform Group(string name)
        {
            var existing = ContextTransform == null ? GameObject.Find(name)?.transform : ContextTransform.Find(name);
            if (existing != null) return existing;
            var g = new GameObject(name);
            if (ContextTransform != null) g.transform.SetParent(ContextTransform, false);
            return g.transform;
        }

        Binding Find(Type contract, object id, InjectContext ctx)
        {
            // When several bindings match, the last one bound wins; Zenject throws when more than
            // one binding matches a single resolve.
            return bindings.LastOrDefault(b => b.contract == contract && Equals(b.id, id) && (b.condition == null || b.condition(ctx ?? new InjectContext())));
        }


        public T Resolve<T>() { return (T)Resolve(typeof(T), null, false, null); }
        public T TryResolve<T>() where T : class { return (T)Resolve(typeof(T), null, true, null); }
        public object Resolve(Type type) { return Resolve(type, null, false, null); }

        internal object Resolve(Type type, object id, bool optional, InjectContext ctx)
        {
            if (type == typeof(DiContainer) && id == null) return this;
            var b = Find(type, id, ctx);
            if (b == null)
            {
                if (ParentContainer != null) return ParentContainer.Resolve(type, id, optional, ctx);
                if (optional) return null;
                throw new ZenjectException("Unable to resolve type '" + type.Name + "'" + (id != null ? " with ID '" + id + "'" : "")
                    + (ctx != null && ctx.ObjectType != null ? " while building object with type '" + ctx.ObjectType.Name + "'" : "") + ".");
            }
            return Provide(b, ctx);
        }

        object Provide(Binding b, InjectContext ctx)
        {
            var p = b.provider;
            if (p.single && p.made) return p.instance;
            object made;
            if (p.create != null) made = p.create(this, ctx);
            else if (p.single && singlesByConcrete.TryGetValue(p.concrete, out var shared)) made = shared;
            else made = Instantiate(p.concrete);
            if (p.single)
            {
                p.made = true; p.instance = made;
                if (p.create == null) singlesByConcrete[p.concrete] = made;
            }
            return made;
        }

        public T Instantiate<T>() { return (T)Instantiate(typeof(T), new object[0]); }
        public T Instantiate<T>(IEnumerable<object> extraArgs) { return (T)Instantiate(typeof(T), extraArgs); }
        public object Instantiate(Type type) { return Instantiate(type, new object[0]); }
        public object Instantiate(Type type, IEnumerable<object> extraArgs)
        {
            var extras = extraArgs.ToList();
            // Component types get a new GameObject here; Zenject's Instantiate rejects Component
            // types and points to InstantiateComponent or the prefab methods instead.
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(type.Name);
                var c = go.AddComponent(type);
                Inject(c, extras);
                return c;
            }
            if (type.IsAbstract || type.IsInterface) throw new ZenjectException("Cannot instantiate abstract type '" + type.Name + "'.");
            var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetCustomAttribute<InjectAttribute>() != null).ThenByDescending(c => c.GetParameters().Length).First();
            var ctx = new InjectContext { ObjectType = type, Container = this };
            // An unresolved parameter that has a default value gets null here (zero for a value
            // type), not its declared default, which Zenject passes.
            var args = ctor.GetParameters().Select(p => Arg(p.ParameterType, p.GetCustomAttribute<InjectAttribute>(), p.HasDefaultValue, extras, ctx)).ToArray();
            var obj = ctor.Invoke(args);
            Inject(obj, extras);
            return obj;
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parent)
        {
            Engine.Suspend();
            GameObject go = null;
            try
            {
                go = (GameObject)UnityEngine.Object.Instantiate(prefab, parent);
                InjectGameObject(go);
            }
            finally { Engine.Resume(go); }
            // Returns null when the copy holds no T; Zenject asserts that the component is found.
            return go.GetComponentInChildren<T>(true);
        }

        object Arg(Type type, InjectAttribute attr, bool optional, List<object> extras, InjectContext ctx)
        {
            var extra = extras.FirstOrDefault(e => e != null && type.IsInstanceOfType(e));
            if (extra != null) { extras.Remove(extra); return extra; }
            return Resolve(type, attr?.Id, optional || (attr != null && attr.Optional), new InjectContext { ObjectType = ctx.ObjectType, MemberType = type, Identifier = attr?.Id, Container = this });
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public void Inject(object target) { Inject(target, new object[0]); }
        public void Inject(object target, IEnumerable<object> extraArgs)
        {
            var extras = extraArgs.ToList();
            var ctx = new InjectContext { ObjectType = target.GetType(), Container = this };
            var types = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            foreach (var t in types)
            {
                foreach (var f in t.GetFields(Members))
                {
                    var a = f.GetCustomAttribute<InjectAttribute>();
                    if (a != null) f.SetValue(target, Arg(f.FieldType, a, false, extras, ctx));
                }
                foreach (var p in t.GetProperties(Members))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>();
                    if (a != null) p.SetValue(target, Arg(p.PropertyType, a, false, extras, ctx));
                }
            }
            foreach (var t in types)
                foreach (var m in t.GetMethods(Members).Where(m => m.GetCustomAttribute<InjectAttribute>() != null))
                    m.Invoke(target, m.GetParameters().Select(p => Arg(p.ParameterType, p.GetCustomAttribute<InjectAttribute>(), p.HasDefaultValue, extras, ctx)).ToArray());
        }

        /// <summary>Injects the scripts of an object and its children, leaving those of nested contexts to them.</summary>
        public void InjectGameObject(GameObject go)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>()) Inject(mb);
            foreach (Transform child in go.transform)
                if (child.GetComponent<GameObjectContext>() == null) InjectGameObject(child.gameObject);
        }

        /// <summary>Injects the instances bound so far, hooks up the signal handlers and makes the non-lazy bindings.</summary>
        internal void Finish()
        {
            foreach (var o in pendingInjects.ToArray()) Inject(o);
            pendingInjects.Clear();
            foreach (var h in handlers)
            {
                var signal = Resolve(h.Key, null, false, null);
                ((ISignal)signal).Listen(h.Value);
                listening.Add(new KeyValuePair<object, Delegate>(signal, h.Value));
            }
            foreach (var b in nonLazy.ToArray()) Provide(b, null);
        }

        internal void Initialize()
        {
            // Initialize runs in binding order here; Zenject first sorts by any priorities given
            // with BindExecutionOrder.
            foreach (var b in bindings.Where(b => b.contract == typeof(IInitializable)).ToArray())
                ((IInitializable)Provide(b, null)).Initialize();
        }

        /// <summary>Unhooks the signal handlers and disposes the IDisposable bindings made.</summary>
        internal void Dispose()
        {
            foreach (var l in listening) ((ISignal)l.Key).Unlisten(l.Value);
            listening.Clear();
            foreach (var b in bindings.Where(b => b.contract == typeof(IDisposable) && b.provider.made).ToArray()) ((IDisposable)b.provider.instance).Dispose();
        }
    }

    public abstract class Factory<TParam, TValue> : IFactory<TParam, TValue>
    {
        internal Func<TParam, TValue> create;
        public virtual TValue Create(TParam param) { return create(param); }
    }

    internal interface ISignal
    {
        void Listen(Delegate handler);
        void Unlisten(Delegate handler);
    }

    public abstract class SignalBase<THandler> : ISignal where THandler : Delegate
    {
        readonly List<THandler> listeners = new List<THandler>();
        /// <summary>The handlers listening now.</summary>
        public List<THandler> Listeners { get { return listeners; } }
        public void Listen(THandler handler)
        {
            if (listeners.Contains(handler)) throw new ZenjectException("Tried to add method '" + handler.Method.Name + "' to signal '" + GetType().Name + "' but it has already been added");
            listeners.Add(handler);
        }
        public void Unlisten(THandler handler)
        {
            if (!listeners.Remove(handler)) throw new ZenjectException("Called Unlisten for signal '" + GetType().Name + "' but could not find the given handler in the list");
        }
        void ISignal.Listen(Delegate handler) { Listen((THandler)handler); }
        void ISignal.Unlisten(Delegate handler) { Unlisten((THandler)handler); }
        protected void Each(Action<THandler> call) { foreach (var l in listeners.ToArray()) call(l); }
    }

    public abstract class Signal<TDerived> : SignalBase<Action> where TDerived : Signal<TDerived>
    {
        public void Fire() { Each(l => l()); }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase<Action<TParam1, TParam2>> where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        public void Fire(TParam1 p1, TParam2 p2) { Each(l => l(p1, p2)); }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> : SignalBase<Action<TParam1, TParam2, TParam3>> where TDerived : Signal<TParam1, TParam2, TParam3, TDerived>
    {
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3) { Each(l => l(p1, p2, p3)); }
    }

    public abstract class InstallerBase
    {
        [Inject] protected DiContainer Container { get; set; }
        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container)
        {
            var installer = (TDerived)container.Instantiate(typeof(TDerived));
            installer.InstallBindings();
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual void InstallBindings() { }
    }

    /// <summary>Binds components of a context's objects into that context's container.</summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components = new Component[0];
    }

    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container { get; private set; }
        bool initialized;

        internal void Install(DiContainer parent, object[] extraArgs)
        {
            Container = new DiContainer(parent) { ContextTransform = transform };
            foreach (var binding in GetComponentsInChildren<ZenjectBinding>(true))
                foreach (var c in binding.Components) Container.Bind(c.GetType()).FromInstance(c);
            foreach (var i in Installers)
            {
                Container.Inject(i, extraArgs);
                i.InstallBindings();
            }
            Container.Finish();
            InjectTargets();
        }

        protected virtual void InjectTargets() { Container.InjectGameObject(gameObject); }

        protected void Start()
        {
            if (initialized) return;
            initialized = true;
            Container.Initialize();
        }

        protected void OnDestroy() { if (Container != null) Container.Dispose(); }
    }

    /// <summary>The project-wide container, made from the "ProjectContext" prefab in Resources when
    /// the first scene context wakes, and kept across scene loads.</summary>
    public class ProjectContext : Context
    {
        static ProjectContext instance;

        public static ProjectContext Instance
        {
            get
            {
                if (instance == null)
                {
                    var prefab = Resources.Load<GameObject>("ProjectContext");
                    Engine.Suspend();
                    GameObject go = null;
                    try
                    {
                        go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject("ProjectContext", typeof(ProjectContext));
                        go.name = "ProjectContext";
                        UnityEngine.Object.DontDestroyOnLoad(go);
                        instance = go.GetComponent<ProjectContext>();
                        instance.Install(null, new object[0]);
                    }
                    finally { Engine.Resume(go); }
                }
                return instance;
            }
        }
    }

    /// <summary>The scene's container: installs its installers, then injects every script of the
    /// scene, before any of their Awake runs.</summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        void Awake() { Install(ProjectContext.Instance.Container, new object[0]); }

        protected override void InjectTargets()
        {
            foreach (var root in gameObject.scene.GetRootGameObjects()) Container.InjectGameObject(root);
        }
    }

    public class GameObjectContext : Context { }
}
