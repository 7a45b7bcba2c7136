// Part of the phone stand-in: the app's main (UI) thread, one loop with a SynchronizationContext,
// so that `await` in the app comes back to it, as on the phone.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Phone
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state, bool probe)> queue = new();
        readonly Stopwatch clock = Stopwatch.StartNew();
        long lastActivity;
        int running;

        public MainLoop()
        {
            Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public Thread Thread { get; }

        /// <summary>Exceptions the app left unhandled on its main thread (a phone would crash).</summary>
        public ConcurrentQueue<Exception> Crashes { get; } = new();

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state, probe) in queue.GetConsumingEnumerable())
            {
                if (!probe) Interlocked.Increment(ref running);
                try { callback(state); }
                catch (Exception e) { Crashes.Enqueue(e); }
                finally
                {
                    if (!probe)
                    {
                        Interlocked.Decrement(ref running);
                        Touch();
                    }
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Touch();
            if (!queue.IsAddingCompleted)
                queue.TryAdd((d, state, false));
        }

        /// <summary>Ends the loop: what the app posts later is dropped (the phone is off).</summary>
        public void Stop() => queue.CompleteAdding();

        /// <summary>Counts as activity of the app: the quiet time starts again.</summary>
        public void Touch() => Interlocked.Exchange(ref lastActivity, clock.ElapsedMilliseconds);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) d(state);
            else Invoke(() => { d(state); return true; });
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs f on the main thread and waits for its result; a probe (the device looking
        /// at the app) does not count as the app's activity.</summary>
        public T Invoke<T>(Func<T> f, bool probe = false)
        {
            if (Thread.CurrentThread == Thread) return f();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (!probe) Touch();
            queue.Add((_ =>
            {
                try { done.SetResult(f()); }
                catch (Exception e) { done.SetException(e); }
            }, null, probe));
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Nothing queued or running, and nothing ran for the given time.</summary>
        public bool IsQuiet(int quietMs) =>
            queue.Count == 0 && Volatile.Read(ref running) == 0
            && clock.ElapsedMilliseconds - Interlocked.Read(ref lastActivity) >= quietMs;
    }
}
