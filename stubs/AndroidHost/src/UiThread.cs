// Stand-in for Android's main thread (its Looper and message queue): one thread that runs the app's UI work in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace AndroidHost
{
    /// <summary>
    /// The UI thread: a message loop over a queue. Work posted from other threads waits its turn; work posted on the
    /// UI thread itself runs at once (RunOnUiThread). After each message that empties the queue, <see cref="Idle"/> runs
    /// (the host lays the windows out there, as Android's traversal does). As in Xamarin, an await on the UI thread
    /// comes back to it (its synchronization context queues the continuation).
    /// </summary>
    public sealed class UiThread
    {
        /// <summary>How long nothing may move before the app counts as settled.</summary>
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);

        private readonly object _gate = new object();

        private readonly Queue<Action> _queue = new Queue<Action>();

        private readonly Thread _thread;

        private bool _busy;

        public UiThread(Action<Exception> crashed)
        {
            Crashed = crashed;
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>Called with an exception that escaped a message (on Android: the app crashes).</summary>
        public Action<Exception> Crashed { get; }

        /// <summary>Runs when a message leaves the queue empty.</summary>
        public Action Idle { get; set; }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Queues <paramref name="action"/>, even when called on the UI thread (Android's Handler.post from a start request).</summary>
        public void Enqueue(Action action)
        {
            lock (_gate)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>Runs <paramref name="action"/> at once on the UI thread, else queues it.</summary>
        public void Run(Action action)
        {
            if (IsCurrent)
            {
                action();
            }
            else
            {
                Enqueue(action);
            }
        }

        public void Post(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                Run(action);
            }
            else
            {
                Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => Enqueue(action));
            }
        }

        /// <summary>Runs <paramref name="function"/> on the UI thread and waits for its result; its exception comes back to the caller.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
            {
                return function();
            }
            var done = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits until the app has settled: the queue is empty, the UI thread is free, and the thread pool neither has work
        /// waiting nor finishes any, nor does the process use the processor, for a short while. False when
        /// <paramref name="timeout"/> passed first (something still runs, or waits for an input).
        /// </summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            var process = Process.GetCurrentProcess();
            long completed = -1;
            TimeSpan cpu = TimeSpan.Zero;
            TimeSpan quietSince = TimeSpan.Zero;
            while (clock.Elapsed < timeout)
            {
                bool free;
                lock (_gate)
                {
                    free = _queue.Count == 0 && !_busy;
                }
                process.Refresh();
                var now = clock.Elapsed;
                var cpuNow = process.TotalProcessorTime;
                bool moving = !free || ThreadPool.PendingWorkItemCount > 0 || ThreadPool.CompletedWorkItemCount != completed
                    || (cpuNow - cpu).TotalMilliseconds > 10;
                completed = ThreadPool.CompletedWorkItemCount;
                cpu = cpuNow;
                if (moving)
                {
                    quietSince = now;
                }
                else if (now - quietSince >= Quiet)
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return false;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            while (true)
            {
                Action action;
                lock (_gate)
                {
                    while (_queue.Count == 0)
                    {
                        Monitor.Wait(_gate);
                    }
                    action = _queue.Dequeue();
                    _busy = true;
                }
                Execute(action);
                bool empty;
                lock (_gate)
                {
                    empty = _queue.Count == 0;
                }
                if (empty && Idle != null)
                {
                    Execute(Idle);
                }
                lock (_gate)
                {
                    _busy = false;
                }
            }
        }

        private sealed class Context : SynchronizationContext
        {
            private readonly UiThread _ui;

            public Context(UiThread ui)
            {
                _ui = ui;
            }

            public override void Post(SendOrPostCallback d, object state) => _ui.Enqueue(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _ui.Invoke(() =>
            {
                d(state);
                return 0;
            });

            public override SynchronizationContext CreateCopy() => this;
        }

        private void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Crashed(e);
            }
        }
    }
}
