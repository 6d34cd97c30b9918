// Stand-in for the Zenject dependency-injection library: [Inject] fields, properties and methods,
// a container with bindings (type, id, single or transient, instance), installers, and the scene
// context that fills the scene's container and injects the scene's scripts before their Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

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

    public class Binding
    {
        internal Type contract;
        internal object id;
        internal Type concrete;
        internal bool single;
        internal bool hasInstance;
        internal object instance;
        internal Func<DiContainer, object> method;
    }

    public class ConcreteBinder
    {
        protected readonly List<Binding> bindings;
        protected readonly DiContainer container;
        internal ConcreteBinder(DiContainer container, List<Binding> bindings) { this.container = container; this.bindings = bindings; }

        public ConcreteBinder To<TConcrete>() { return To(typeof(TConcrete)); }
        public ConcreteBinder To(Type concrete) { foreach (var b in bindings) b.concrete = concrete; return this; }
        public ConcreteBinder WithId(object id) { foreach (var b in bindings) b.id = id; return this; }
        public ConcreteBinder AsSingle() { foreach (var b in bindings) b.single = true; return this; }
        public ConcreteBinder AsSingle(object id) { return AsSingle(); }
        public ConcreteBinder AsCached() { return AsSingle(); }
        public ConcreteBinder AsTransient() { foreach (var b in bindings) b.single = false; return this; }
        public ConcreteBinder FromInstance(object instance)
        {
            foreach (var b in bindings) { b.hasInstance = true; b.instance = instance; b.single = true; }
            container.QueueInject(instance);
            return this;
        }
        public ConcreteBinder FromMethod(Func<DiContainer, object> method) { foreach (var b in bindings) b.method = method; return this; }
        public ConcreteBinder NonLazy() { container.nonLazy.AddRange(bindings); return this; }
    }

    public class DiContainer
    {
        readonly List<Binding> bindings = new List<Binding>();
        readonly Dictionary<Binding, object> singles = new Dictionary<Binding, object>();
        readonly Dictionary<Type, object> singlesByConcrete = new Dictionary<Type, object>();
        readonly List<object> pendingInjects = new List<object>();
        internal readonly List<Binding> nonLazy = new List<Binding>();
        public DiContainer ParentContainer { get; private set; }

        public DiContainer() { }
        public DiContainer(DiContainer parent) { ParentContainer = parent; }

        public ConcreteBinder Bind<TContract>() { return Bind(typeof(TContract)); }
        public ConcreteBinder Bind(params Type[] contracts)
        {
            var list = contracts.Select(c => new Binding { contract = c, concrete = c }).ToList();
            bindings.AddRange(list);
            return new ConcreteBinder(this, list);
        }
        public ConcreteBinder BindInstance<T>(T instance) { return Bind<T>().FromInstance(instance); }

        internal void QueueInject(object instance) { if (instance != null) pendingInjects.Add(instance); }

        Binding Find(Type contract, object id)
        {
            return bindings.LastOrDefault(b => b.contract == contract && Equals(b.id, id));
        }

        public bool HasBinding<T>() { return Find(typeof(T), null) != null || (ParentContainer != null && ParentContainer.HasBinding<T>()); }

        public T Resolve<T>() { return (T)Resolve(typeof(T), null, false); }
        public T ResolveId<T>(object id) { return (T)Resolve(typeof(T), id, false); }
        public T TryResolve<T>() where T : class { return (T)Resolve(typeof(T), null, true); }
        public object Resolve(Type type) { return Resolve(type, null, false); }

        internal object Resolve(Type type, object id, bool optional)
        {
            var b = Find(type, id);
            if (b == null)
            {
                if (ParentContainer != null) return ParentContainer.Resolve(type, id, optional);
                if (type == typeof(DiContainer)) return this;
                if (optional) return null;
                throw new ZenjectException("Unable to resolve type '" + type.Name + "'" + (id != null ? " with ID '" + id + "'" : "") + ".");
            }
            if (b.hasInstance) return b.instance;
            if (b.single && singles.TryGetValue(b, out var existing)) return existing;
            object made;
            if (b.method != null) made = b.method(this);
            else if (b.single && singlesByConcrete.TryGetValue(b.concrete, out var shared)) made = shared;
            else made = Instantiate(b.concrete);
            if (b.single) { singles[b] = made; singlesByConcrete[b.concrete] = made; }
            return made;
        }

        public T Instantiate<T>() { return (T)Instantiate(typeof(T), new object[0]); }
        public T Instantiate<T>(IEnumerable<object> extraArgs) { return (T)Instantiate(typeof(T), extraArgs); }
        public object Instantiate(Type type) { return Instantiate(type, new object[0]); }
        public object Instantiate(Type type, IEnumerable<object> extraArgs)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(type.Name);
                var c = go.AddComponent(type);
                Inject(c, extraArgs);
                return c;
            }
            var extras = extraArgs.ToList();
            var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderByDescending(c => c.GetCustomAttribute<InjectAttribute>() != null).ThenByDescending(c => c.GetParameters().Length).First();
            var args = ctor.GetParameters().Select(p => Arg(p.ParameterType, p.GetCustomAttribute<InjectAttribute>(), p.HasDefaultValue, extras)).ToArray();
            var obj = ctor.Invoke(args);
            Inject(obj, extras);
            return obj;
        }

        object Arg(Type type, InjectAttribute attr, bool optional, List<object> extras)
        {
            var extra = extras.FirstOrDefault(e => e != null && type.IsInstanceOfType(e));
            if (extra != null) { extras.Remove(extra); return extra; }
            return Resolve(type, attr?.Id, optional || (attr != null && attr.Optional));
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public void Inject(object target) { Inject(target, new object[0]); }
        public void Inject(object target, IEnumerable<object> extraArgs)
        {
            var extras = extraArgs.ToList();
            var types = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            foreach (var t in types)
            {
                foreach (var f in t.GetFields(Members))
                {
                    var a = f.GetCustomAttribute<InjectAttribute>();
                    if (a != null) f.SetValue(target, Arg(f.FieldType, a, false, extras));
                }
                foreach (var p in t.GetProperties(Members))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>();
                    if (a != null) p.SetValue(target, Arg(p.PropertyType, a, false, extras));
                }
            }
            foreach (var t in types)
                foreach (var m in t.GetMethods(Members).Where(m => m.GetCustomAttribute<InjectAttribute>() != null))
                    m.Invoke(target, m.GetParameters().Select(p => Arg(p.ParameterType, p.GetCustomAttribute<InjectAttribute>(), p.HasDefaultValue, extras)).ToArray());
        }

        public void InjectGameObject(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb);
        }

        /// <summary>Injects the instances bound so far, makes the non-lazy ones and initializes them.</summary>
        internal void Finish()
        {
            foreach (var o in pendingInjects.ToArray()) Inject(o);
            pendingInjects.Clear();
            foreach (var b in nonLazy.ToArray()) Resolve(b.contract, b.id, false);
        }

        internal IEnumerable<object> Initializables()
        {
            return bindings.Where(b => b.single && typeof(IInitializable).IsAssignableFrom(b.concrete)).Select(b => Resolve(b.contract, b.id, false)).Distinct();
        }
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
        internal void SetContainer(DiContainer c) { Container = c; }
    }

    /// <summary>The scene's container: installs its installers, then injects every script of the
    /// scene, before any of their Awake runs.</summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container { get; private set; }

        void Awake()
        {
            Container = new DiContainer();
            Container.Bind<DiContainer>().FromInstance(Container);
            foreach (var i in Installers) { i.SetContainer(Container); i.InstallBindings(); }
            Container.Finish();
            foreach (var root in gameObject.scene.GetRootGameObjects()) Container.InjectGameObject(root);
        }

        void Start()
        {
            foreach (IInitializable i in Container.Initializables()) i.Initialize();
        }
    }
}
