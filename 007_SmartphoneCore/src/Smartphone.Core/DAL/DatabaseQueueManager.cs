/*
 * Runs database work one item at a time on a single long-running background task; each caller gets
 * a task that completes with its function's result or exception. QueueOperation enqueues under
 * _queueLocker, then either starts the loop on first use or signals _accessor. The loop waits on
 * that event, dequeues one item, runs it outside the lock, and resets the event once the queue is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Smartphone.Core.DAL
{
    public class DatabaseQueueManager: IDatabaseQueueManager
    {
        private readonly Queue<IDatabaseActionActivator> _actionQueue = new Queue<IDatabaseActionActivator>();

        /// <summary>
        /// Signaled while work may be pending; it starts signaled so the loop's first pass checks
        /// the queue.
        /// </summary>
        private readonly ManualResetEvent _accessor = new ManualResetEvent(true);
        /// <summary>
        /// Both lockers are static, so every instance of the manager shares them.
        /// </summary>
        private static readonly object _queueLocker = new object();
        private static readonly object _syncLocker = new object();


        /// <summary>
        /// Set once the loop starts and never cleared, so later calls only signal _accessor.
        /// </summary>
        private bool _inProgress;
        private Task _loopTask;
        private CancellationTokenSource _tokenSource;

        private void StartProcessingLoop()
        {
            lock(_syncLocker)
            {
                // The loop task is created at most once per instance; repeat calls only set
                // _inProgress again.
                if (_loopTask == null)
                {
                    _tokenSource = new CancellationTokenSource();
                    _loopTask = new Task(() => { ProcessingLoop(_tokenSource.Token); }, TaskCreationOptions.LongRunning);
                    _loopTask.Start();
                }

                _inProgress = true;
            }
           
        }

        public Task<T> QueueOperation<T>(Func<T> func)
        {
            var sh = new TaskCompletionSource<T>();
            lock (_queueLocker)
            {
                _actionQueue.Enqueue(new DatabaseActionActivator<T>()
                {
                    Action = func,
                    Result = sh
                });
                if (!_inProgress)
                {
                    StartProcessingLoop();
                }
                else
                    _accessor.Set();
            }
            return sh.Task;
        }
        void ProcessingLoop(CancellationToken token)
        {
            while (true)
            {
                _accessor.WaitOne();
                IDatabaseActionActivator item = null;
                lock (_queueLocker)
                {
                    // Resetting on an empty queue makes the next WaitOne block until
                    // QueueOperation calls Set.
                    if (_actionQueue.Count == 0)
                    {
                        _accessor.Reset();
                        continue;
                    }

                    if (_actionQueue.Peek() != null)
                    {
                        item = _actionQueue.Dequeue();
                    }
                }
                // Running outside the lock lets callers keep enqueuing while an operation
                // executes; operations still run strictly in queue order.
                item?.Execute();
                bool count;
                lock (_queueLocker)
                {
                    count = _actionQueue.Count == 0;
                    if (count)
                    {
                        _accessor.Reset();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pairs a queued function with the completion source whose task QueueOperation returned.
    /// </summary>
    public class DatabaseActionActivator<T>: IDatabaseActionActivator
    {
        public Func<T> Action { get; set; }
        public TaskCompletionSource<T> Result { get; set; }

        /// <summary>
        /// An exception from Action faults the caller's task instead of propagating, so the
        /// processing loop keeps running.
        /// </summary>
        public void Execute()
        {
            try
            {
                var result = Action();
                Result.SetResult(result);
            }
            catch (Exception ex)
            {
                Result.SetException(ex);
            }
        }
    }
}
