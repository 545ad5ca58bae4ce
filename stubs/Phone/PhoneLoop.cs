// The phone stand-in: the phone's single UI thread. A loop with a SynchronizationContext runs
// Device.BeginInvokeOnMainThread work and async continuations one at a time; Settle waits until
// the app has been quiet (no work posted, no HTTP request in flight) for a short while.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Threading;

namespace PhoneStandIn
{
    /// <summary>The UI thread and its message queue.</summary>
    public sealed class PhoneLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback callback, object state, bool quiet)> _queue =
            new BlockingCollection<(SendOrPostCallback, object, bool)>();
        private readonly Thread _thread;
        private int _busy;               // queued or running work items that count as activity
        private long _lastActivity = Stopwatch.GetTimestamp();

        /// <summary>Raised on the UI thread when a work item throws (the device would log or crash).</summary>
        public event Action<Exception> Error;

        public PhoneLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "phone-ui" };
            _thread.Start();
            HttpWatch.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false);

        /// <summary>Posts work that does not keep the phone busy (timer ticks, animation frames).</summary>
        public void PostQuiet(Action action) => Enqueue(_ => action(), null, true);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread) { d(state); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                if (!Enqueue(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null, false))
                    throw new InvalidOperationException("the phone is off");
                done.Wait();
            }
            if (error != null) throw new AggregateException(error);
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the function on the UI thread and returns its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            Send(_ => result = func(), null);
            return result;
        }

        /// <summary>
        /// Waits until nothing was posted and no HTTP request was in flight for <paramref name="quiet"/>,
        /// or until <paramref name="timeout"/>. Returns false on time-out.
        /// </summary>
        public bool Settle(TimeSpan quiet, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < timeout)
            {
                if (Volatile.Read(ref _busy) > 0 || HttpWatch.InFlight > 0)
                    Touch();
                else if (Stopwatch.GetElapsedTime(Interlocked.Read(ref _lastActivity)) >= quiet)
                    return true;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>Stops the loop after the work already queued.</summary>
        public void Stop() => _queue.CompleteAdding();

        private bool Enqueue(SendOrPostCallback d, object state, bool quiet)
        {
            if (!quiet) { Interlocked.Increment(ref _busy); Touch(); }
            try { _queue.Add((d, state, quiet)); return true; }
            catch (InvalidOperationException) { if (!quiet) Interlocked.Decrement(ref _busy); return false; } // stopped
        }

        private void Touch() => Interlocked.Exchange(ref _lastActivity, Stopwatch.GetTimestamp());

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state, quiet) in _queue.GetConsumingEnumerable())
            {
                try { callback(state); }
                catch (Exception e) { Error?.Invoke(e); }
                finally
                {
                    if (!quiet) { Touch(); Interlocked.Decrement(ref _busy); }
                }
            }
        }

        /// <summary>
        /// Counts the HTTP requests in flight in this process, from System.Net.Http's events: from the
        /// start of HttpClient's send until its response has been read, not only its headers.
        /// </summary>
        private sealed class HttpWatch : EventListener
        {
            private static int _started;
            private static int _inFlight;
            public static int InFlight => Volatile.Read(ref _inFlight);

            public static void Start()
            {
                if (Interlocked.Exchange(ref _started, 1) == 0)
                    new HttpWatch();
            }

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http") EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart") Interlocked.Increment(ref _inFlight);
                else if (e.EventName == "RequestStop") Interlocked.Decrement(ref _inFlight);
            }
        }
    }
}
