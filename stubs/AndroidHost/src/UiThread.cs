// Stand-in for Android's main thread (its Looper and message queue): one thread that runs the app's UI work in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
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
    internal sealed class UiThread
    {
        /// <summary>How long nothing may move before the app counts as settled.</summary>
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);

        private readonly object _gate = new object();

        private readonly Queue<Action> _queue = new Queue<Action>();

        private readonly Thread _thread;

        private bool _busy;

        /// <summary>Set in the UI thread's execution context, which the app's work on other threads inherits.</summary>
        private readonly AsyncLocal<bool> _appWork;

        [ThreadStatic]
        private static bool _onAppWork;

        /// <summary>The threads other than this one that are in the app's work now.</summary>
        private readonly HashSet<Thread> _appThreads = new HashSet<Thread>();

        /// <summary>The HTTP requests on their way (a thread that waits for an answer is not idle).</summary>
        private int _requests;

        public UiThread(Action<Exception> crashed)
        {
            Crashed = crashed;
            _appWork = new AsyncLocal<bool>(OnAppWork);
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key.EndsWith(".Start") || e.Key.EndsWith(".Stop"))
                        {
                            Interlocked.Add(ref _requests, e.Key.EndsWith(".Start") ? 1 : -1);
                        }
                    }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }));
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _next;

            public Observer(Action<T> next)
            {
                _next = next;
            }

            public void OnNext(T value) => _next(value);

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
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

        /// <summary>Queues <paramref name="action"/> (Android's Handler.post), after <paramref name="delayMillis"/> when given.</summary>
        public void Post(Action action, long delayMillis)
        {
            if (delayMillis <= 0)
            {
                Enqueue(action);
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
        /// Waits until the app has settled: the queue is empty, the UI thread is free, no HTTP request is on its way and no other thread runs the app's
        /// work (a thread of the app that waits, such as a queue's idle worker, does not count), for a short while. False when <paramref name="timeout"/> passed first (something still runs, or waits for
        /// an input).
        /// </summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            TimeSpan quietSince = TimeSpan.Zero;
            while (clock.Elapsed < timeout)
            {
                bool moving;
                lock (_gate)
                {
                    moving = _queue.Count > 0 || _busy || Volatile.Read(ref _requests) > 0 || _appThreads.Any(t => (t.ThreadState & System.Threading.ThreadState.WaitSleepJoin) == 0);
                }
                if (moving)
                {
                    quietSince = clock.Elapsed;
                }
                else if (clock.Elapsed - quietSince >= Quiet)
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>
        /// Counts the threads other than this one that run the app's work: the app's work carries the UI thread's
        /// execution context (into Task.Run, thread-pool items, timers and continuations), and so the mark set in it.
        /// </summary>
        private void OnAppWork(AsyncLocalValueChangedArgs<bool> change)
        {
            if (Thread.CurrentThread != _thread && change.CurrentValue != _onAppWork)
            {
                _onAppWork = change.CurrentValue;
                lock (_gate)
                {
                    if (_onAppWork)
                    {
                        _appThreads.Add(Thread.CurrentThread);
                    }
                    else
                    {
                        _appThreads.Remove(Thread.CurrentThread);
                    }
                }
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            _appWork.Value = true;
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
