// Stand-in for UniRx (Reactive Extensions for the engine). The operators hand on to System.Reactive;
// written here are only the engine-bound parts: coroutines as observables (FromCoroutine,
// ToYieldInstruction, EveryUpdate, ObserveEveryValueChanged), timing on the engine's virtual clock
// (Delay, Interval, Take by time), ReactiveProperty, and the UI bindings and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using UnityEngine;
using UnityEngine.Hosting;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }
    }

    public struct CancellationToken
    {
        readonly BooleanCancel source;
        internal CancellationToken(BooleanCancel source) { this.source = source; }
        public bool IsCancellationRequested { get { return source != null && source.cancelled; } }
    }

    internal class BooleanCancel { public bool cancelled; }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
        public static IDisposable Create(Action dispose) { return System.Reactive.Disposables.Disposable.Create(dispose); }
    }

    public sealed class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();
        public void Add(IDisposable item) { inner.Add(item); }
        public void Clear() { inner.Clear(); }
        public void Dispose() { inner.Dispose(); }
        public int Count { get { return inner.Count; } }
    }

    /// <summary>The engine's clock as an Rx scheduler: due work runs in the frame it falls due.</summary>
    public sealed class MainThreadScheduler : IScheduler
    {
        public static readonly MainThreadScheduler Instance = new MainThreadScheduler();
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();

        MainThreadScheduler() { Engine.Resetting += () => due.Clear(); }

        /// <summary>
        /// Now is the engine's Time.time counted from a fixed epoch, so it moves only with the game
        /// clock, whereas UniRx's main-thread scheduler gives the wall-clock UTC time.
        /// </summary>
        public DateTimeOffset Now { get { return Epoch + TimeSpan.FromSeconds(Time.time); } }

        /// <summary>
        /// Work with no delay runs at once, inside this call, whereas UniRx's main-thread scheduler
        /// posts it to the dispatcher's queue to run in a later Update.
        /// </summary>
        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) { return action(this, state); }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            MainThreadDispatcher.Ensure();
            var cancel = new System.Reactive.Disposables.SingleAssignmentDisposable();
            var entry = new KeyValuePair<float, Action>(Time.time + (float)dueTime.TotalSeconds, () => { if (!cancel.IsDisposed) cancel.Disposable = action(this, state); });
            due.Add(entry);
            return System.Reactive.Disposables.Disposable.Create(() => { due.Remove(entry); cancel.Dispose(); });
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) { return Schedule(state, dueTime - Now, action); }

        internal void Tick()
        {
            foreach (var e in due.OrderBy(d => d.Key).ToArray())
            {
                if (e.Key > Time.time + 1e-5f || !due.Contains(e)) continue;
                due.Remove(e);
                e.Value();
            }
        }
    }

    public static class Scheduler
    {
        public static IScheduler MainThread { get { return MainThreadScheduler.Instance; } }
    }

    /// <summary>The hidden object that runs the observables' coroutines and the clock's due work.</summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;

        public static MainThreadDispatcher Ensure()
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            return instance;
        }

        void Update() { MainThreadScheduler.Instance.Tick(); }
    }

    public class ObservableYieldInstruction<T> : IEnumerator, IDisposable
    {
        readonly bool throwOnError;
        readonly IDisposable subscription;
        bool done;

        public ObservableYieldInstruction(IObservable<T> source, bool throwOnError)
        {
            this.throwOnError = throwOnError;
            subscription = source.Subscribe(v => { HasResult = true; Result = v; }, e => { Error = e; done = true; }, () => done = true);
        }

        public bool HasError { get { return Error != null; } }
        public bool HasResult { get; private set; }
        public bool IsCanceled { get; private set; }
        public T Result { get; private set; }
        public Exception Error { get; private set; }
        public object Current { get { return null; } }

        public bool MoveNext()
        {
            if (!done) return true;
            if (HasError && throwOnError) throw Error;
            return false;
        }

        public void Reset() { }
        public void Dispose() { IsCanceled = true; subscription.Dispose(); }
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }
        public static IObservable<T> Return<T>(T value) { return Rx.Return(value, ImmediateScheduler.Instance); }
        public static IObservable<T> Empty<T>() { return Rx.Empty<T>(ImmediateScheduler.Instance); }
        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) { return Rx.Defer(observableFactory); }

        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return Rx.Create<T>(observer =>
            {
                var cancel = new BooleanCancel();
                // An exception in the coroutine ends the observable with that error. One thrown by a
                // subscriber (an error with no handler to take it rethrows) ends the coroutine and is
                // logged, as the engine logs it.
                var subscriberFailed = false;
                void Guard(Action call) { try { call(); } catch { subscriberFailed = true; throw; } }
                var guarded = System.Reactive.Observer.Create<T>(value => Guard(() => observer.OnNext(value)),
                    error => Guard(() => observer.OnError(error)), () => Guard(observer.OnCompleted));
                Engine.StartCoroutine(MainThreadDispatcher.Ensure(), Cancellable(coroutine(guarded, new CancellationToken(cancel)), cancel), e =>
                {
                    if (!subscriberFailed)
                    {
                        try { observer.OnError(e); return; }
                        catch (Exception thrown) { e = thrown; }
                    }
                    Debug.LogException(e);
                });
                return System.Reactive.Disposables.Disposable.Create(() => cancel.cancelled = true);
            });
        }

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return FromCoroutine<Unit>((observer, token) => RunThenComplete(coroutine(), observer));
        }

        static IEnumerator RunThenComplete(IEnumerator routine, IObserver<Unit> observer)
        {
            yield return routine;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        static IEnumerator Cancellable(IEnumerator routine, BooleanCancel cancel)
        {
            try
            {
                while (!cancel.cancelled && routine.MoveNext()) yield return routine.Current;
            }
            finally
            {
                (routine as IDisposable)?.Dispose();
            }
        }

        public static IObservable<long> EveryUpdate()
        {
            return FromCoroutine<long>((observer, token) => Frames(observer, token));
        }

        static IEnumerator Frames(IObserver<long> observer, CancellationToken token)
        {
            long count = 0;
            while (!token.IsCancellationRequested)
            {
                yield return null;
                if (!token.IsCancellationRequested) observer.OnNext(count++);
            }
        }

        public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, Scheduler.MainThread); }

        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            if (sources.Length == 0) return Return(new T[0]);
            return Rx.Zip(sources.Select(s => Rx.TakeLast(s, 1))).Select(list => list.ToArray());
        }
        public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources) { return WhenAll<Unit>(sources).Select(_ => Unit.Default); }
        public static IObservable<T> Merge<T>(IEnumerable<IObservable<T>> sources) { return Rx.Merge(sources); }
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) { return Rx.Merge(sources); }

        public static IObservable<TR> CombineLatest<T1, T2, T3, T4, TR>(IObservable<T1> s1, IObservable<T2> s2, IObservable<T3> s3, IObservable<T4> s4, Func<T1, T2, T3, T4, TR> selector) { return Rx.CombineLatest(s1, s2, s3, s4, selector); }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Select(source, selector); }
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
        public static IObservable<T> Take<T>(this IObservable<T> source, TimeSpan duration) { return Rx.Take(source, duration, Scheduler.MainThread); }
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, Scheduler.MainThread); }
        public static IObservable<T> Amb<T>(this IObservable<T> source, IObservable<T> second) { return Rx.Amb(source, second); }
        public static IObservable<T> Aggregate<T>(this IObservable<T> source, Func<T, T, T> accumulator) { return Rx.Aggregate(source, accumulator); }
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) { return Rx.TakeUntil(source, other); }

        /// <summary>The latest new value every frameCount frames; a value pending when the source
        /// completes is still given at the next sample.</summary>
        public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount)
        {
            return Rx.Create<T>(observer =>
            {
                var latest = default(T); var pending = false; var completed = false;
                var subscription = source.Subscribe(v => { latest = v; pending = true; }, observer.OnError, () => completed = true);
                var ticks = FromCoroutine<Unit>((o, token) => Ticks(frameCount, o, token)).Subscribe(_ =>
                {
                    if (pending) { pending = false; observer.OnNext(latest); }
                    if (completed) observer.OnCompleted();
                });
                return new System.Reactive.Disposables.CompositeDisposable(subscription, ticks);
            });
        }

        static IEnumerator Ticks(int frameCount, IObserver<Unit> observer, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                for (int i = 0; i < frameCount; i++) yield return null;
                if (!token.IsCancellationRequested) observer.OnNext(Unit.Default);
            }
        }

        public static IObservable<T> Catch<T>(this IObservable<T> source, IObservable<T> second) { return Rx.Catch(source, second); }
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }
        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, IObservable<TR> other) { return ContinueWith(source, _ => other); }
        public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.SelectMany(Rx.TakeLast(source, 1), selector);
        }

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) { return new ObservableYieldInstruction<T>(source, true); }
        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source, bool throwOnError) { return new ObservableYieldInstruction<T>(source, throwOnError); }

        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            return FromCoroutine<TProperty>((observer, token) => Watch(source, propertySelector, observer, token));
        }

        static IEnumerator Watch<TSource, TProperty>(TSource source, Func<TSource, TProperty> selector, IObserver<TProperty> observer, CancellationToken token) where TSource : class
        {
            // The first value is read and sent even when the watched engine object is already
            // destroyed, whereas UniRx checks the object first and, if it is gone, completes
            // without reading it.
            var last = selector(source);
            observer.OnNext(last);
            while (!token.IsCancellationRequested)
            {
                yield return null;
                if (source is UnityEngine.Object o && o == null) { observer.OnCompleted(); yield break; }
                var now = selector(source);
                if (!EqualityComparer<TProperty>.Default.Equals(now, last)) { last = now; observer.OnNext(now); }
            }
        }

        public static IEnumerable<T> AsSafeEnumerable<T>(this IEnumerable<T> source) { return source; }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return System.ObservableExtensions.Subscribe(source, onNext); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) { return System.ObservableExtensions.Subscribe(source, onNext, onError); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) { return System.ObservableExtensions.Subscribe(source, onNext, onCompleted); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) { return System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted); }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable { container.Add(disposable); return disposable; }
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T> { T Value { get; } }

    [Serializable]
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        readonly System.Reactive.Subjects.Subject<T> changes = new System.Reactive.Subjects.Subject<T>();
        T value;

        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T v) { value = v; changes.OnNext(v); }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // After Dispose the held value is still sent before the completion, whereas UniRx's
            // ReactiveProperty gives a subscriber of a disposed property only OnCompleted.
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }

        public void Dispose() { changes.OnCompleted(); }
        public override string ToString() { return value == null ? "(null)" : value.ToString(); }
    }

    /// <summary>The UI and engine bindings.</summary>
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this UnityEngine.UI.Button button) { return button.onClick.AsObservable(); }
        public static IObservable<string> OnEndEditAsObservable(this UnityEngine.UI.InputField input) { return input.onEndEdit.AsObservable(); }
        public static IDisposable SubscribeToText(this IObservable<string> source, UnityEngine.UI.Text text) { return source.Subscribe(s => text.text = s); }

        public static IObservable<Unit> AsObservable(this UnityEngine.Events.UnityEvent e)
        {
            return Rx.Create<Unit>(o => { UnityEngine.Events.UnityAction a = () => o.OnNext(Unit.Default); e.AddListener(a); return System.Reactive.Disposables.Disposable.Create(() => e.RemoveListener(a)); });
        }

        public static IObservable<T> AsObservable<T>(this UnityEngine.Events.UnityEvent<T> e)
        {
            return Rx.Create<T>(o => { UnityEngine.Events.UnityAction<T> a = v => o.OnNext(v); e.AddListener(a); return System.Reactive.Disposables.Disposable.Create(() => e.RemoveListener(a)); });
        }
    }

    public static class AsyncOperationExtensions
    {
        public static IObservable<AsyncOperation> AsObservable(this AsyncOperation operation) { return AsAsyncOperationObservable(operation, null); }

        public static IObservable<T> AsAsyncOperationObservable<T>(this T operation, IProgress<float> progress = null) where T : AsyncOperation
        {
            return Observable.FromCoroutine<T>((observer, token) => Follow(operation, observer, progress, token));
        }

        static IEnumerator Follow<T>(T operation, IObserver<T> observer, IProgress<float> progress, CancellationToken token) where T : AsyncOperation
        {
            while (!operation.isDone && !token.IsCancellationRequested)
            {
                if (progress != null) progress.Report(operation.progress);
                yield return null;
            }
            if (token.IsCancellationRequested) yield break;
            if (progress != null) progress.Report(operation.progress);
            observer.OnNext(operation);
            observer.OnCompleted();
        }
    }
}

namespace UniRx.Operators { internal static class NamespaceMarker { } }

namespace UniRx.Triggers
{
    using UnityEngine.EventSystems;

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly System.Reactive.Subjects.Subject<Unit> onDestroy = new System.Reactive.Subjects.Subject<Unit>();
        /// <summary>
        /// A subscriber that comes after OnDestroy gets only OnCompleted from this finished
        /// subject, whereas UniRx's trigger answers it with one Unit and then completion.
        /// </summary>
        public IObservable<Unit> OnDestroyAsObservable() { return onDestroy; }
        void OnDestroy() { onDestroy.OnNext(Unit.Default); onDestroy.OnCompleted(); }
    }

    public class ObservableUpdateTrigger : MonoBehaviour
    {
        readonly System.Reactive.Subjects.Subject<Unit> updates = new System.Reactive.Subjects.Subject<Unit>();
        /// <summary>
        /// Destroying the object never completes this stream, whereas UniRx's triggers send
        /// OnCompleted from their OnDestroy.
        /// </summary>
        public IObservable<Unit> UpdateAsObservable() { return updates; }
        void Update() { updates.OnNext(Unit.Default); }
    }

    public class ObservableDragTrigger : MonoBehaviour, IDragHandler
    {
        readonly System.Reactive.Subjects.Subject<PointerEventData> drags = new System.Reactive.Subjects.Subject<PointerEventData>();
        public void OnDrag(PointerEventData eventData) { drags.OnNext(eventData); }
        /// <summary>
        /// Destroying the object leaves this stream open, whereas UniRx's drag trigger completes it
        /// in OnDestroy.
        /// </summary>
        public IObservable<PointerEventData> OnDragAsObservable() { return drags; }
    }

    public class ObservableBeginDragTrigger : MonoBehaviour, IBeginDragHandler
    {
        readonly System.Reactive.Subjects.Subject<PointerEventData> begins = new System.Reactive.Subjects.Subject<PointerEventData>();
        public void OnBeginDrag(PointerEventData eventData) { begins.OnNext(eventData); }
        /// <summary>
        /// Destroying the object leaves this stream open, whereas UniRx's begin-drag trigger
        /// completes it in OnDestroy.
        /// </summary>
        public IObservable<PointerEventData> OnBeginDragAsObservable() { return begins; }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            var trigger = component.GetComponent<ObservableUpdateTrigger>() ?? component.gameObject.AddComponent<ObservableUpdateTrigger>();
            return trigger.UpdateAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            var trigger = component.GetComponent<ObservableDestroyTrigger>() ?? component.gameObject.AddComponent<ObservableDestroyTrigger>();
            return trigger.OnDestroyAsObservable();
        }
    }
}
