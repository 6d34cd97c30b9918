// Stand-in for the engine's main-thread synchronization context: work posted to it (a Progress<T>
// report, an awaited continuation) runs on the frame loop at the next frame, as in the engine.
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.Hosting
{
    public sealed class EngineSynchronizationContext : SynchronizationContext
    {
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> posted = new Queue<KeyValuePair<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state) { lock (posted) posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
        public override void Send(SendOrPostCallback d, object state) { d(state); }
        public override SynchronizationContext CreateCopy() { return this; }

        /// <summary>Runs what was posted before this frame.</summary>
        internal void Run()
        {
            KeyValuePair<SendOrPostCallback, object>[] work;
            lock (posted) { work = posted.ToArray(); posted.Clear(); }
            foreach (var w in work)
            {
                try { w.Key(w.Value); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }
}
