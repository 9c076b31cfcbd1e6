// Part of the host that plays the phone: the one UI thread. What the app posts, and every await
// continuation of its handlers, runs here; the context counts the async void handlers still running,
// so the host knows when the app has settled.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Welvitia.Host
{
    sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int running;

        public int ThreadId { get; set; } = Environment.CurrentManagedThreadId;

        public bool IsIdle => queue.Count == 0 && Volatile.Read(ref running) == 0;

        public void Invoke(Action action) => queue.Add(action);

        public bool TryTake(out Action action, TimeSpan wait) => queue.TryTake(out action, wait);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == ThreadId)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            queue.Add(() =>
            {
                try { d(state); } finally { done.Set(); }
            });
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted() => Interlocked.Decrement(ref running);

        public override SynchronizationContext CreateCopy() => this;
    }
}
