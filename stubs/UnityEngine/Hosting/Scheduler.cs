// Stand-in for the engine's coroutine and Invoke scheduling on the virtual clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Hosting
{
    internal class Coroutines
    {
        readonly List<Coroutine> running = new List<Coroutine>();

        public void Clear() { running.Clear(); }

        public Coroutine Start(MonoBehaviour owner, IEnumerator routine, Action<Exception> onError = null)
        {
            var co = new Coroutine { owner = owner, root = routine, onError = onError };
            if (routine == null) { co.done = true; return co; }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            owner.routines.Add(co);
            running.Add(co);
            Advance(co);
            return co;
        }

        public void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in owner.routines.Where(c => c.root == routine).ToArray()) Finish(co);
        }

        public void Stop(MonoBehaviour owner, Coroutine co) { if (co != null) Finish(co); }

        public void StopByName(MonoBehaviour owner, string name)
        {
            foreach (var co in owner.routines.Where(c => c.root.GetType().Name.Contains("<" + name + ">")).ToArray()) Finish(co);
        }

        public void StopAll(MonoBehaviour owner) { foreach (var co in owner.routines.ToArray()) Finish(co); }

        void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co);
            running.Remove(co);
        }

        int lastFrame = -1;
        void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    // The coroutine ends; its iterators are abandoned, so their finally blocks run.
                    Finish(co);
                    if (co.onError != null) co.onError(e); else Debug.LogException(e);
                    while (co.stack.Count > 0) (co.stack.Pop() as IDisposable)?.Dispose();
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitingFor = null; co.resumeAt = -1; co.endOfFrame = false; co.realtime = false;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) { co.resumeAt = Time.realtimeSinceStartup + wr.waitTime; co.realtime = true; }
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine || y is AsyncOperation) co.waitingFor = y;
                else if (y is IEnumerator e) { co.stack.Push(e); continue; }
                // A yielded value of any other type, null included, resumes on a later frame's
                // Tick after Update; the engine's WaitForFixedUpdate would resume after the next
                // physics step, but here it waits as null does.
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.endOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (co.waitingFor is Coroutine c) return c.done;
            if (co.waitingFor is AsyncOperation op) return op.isDone;
            if (co.resumeAt >= 0) return (co.realtime ? Time.realtimeSinceStartup : Time.time) >= co.resumeAt - 1e-5f;
            return co.lastFrame != Time.frameCount;
        }

        public void Tick(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.go.activeInHierarchy) continue;
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }
    }

    internal class Invokes
    {
        class Entry { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        readonly List<Entry> entries = new List<Entry>();

        public void Clear() { entries.Clear(); }

        public void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            if (Engine.FindMethod(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            entries.Add(new Entry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        public void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }


        public void Tick()
        {
            foreach (var e in entries.OrderBy(x => x.at).ToArray())
            {
                if (!entries.Contains(e) || e.at > Time.time + 1e-5f) continue;
                if (e.owner.destroyed) { entries.Remove(e); continue; }
                if (e.repeat > 0) e.at += e.repeat; else entries.Remove(e);
                if (e.owner.go.activeInHierarchy) Engine.Call(e.owner, e.method);
            }
        }
    }
}
