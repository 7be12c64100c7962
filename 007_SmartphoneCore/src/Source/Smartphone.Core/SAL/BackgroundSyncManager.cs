/*
 * Runs the message sender's loop on one long-running background task and tracks whether sending is
 * started, stopped or paused. Start creates the task only when none exists. StopService cancels
 * the task's token and drops the task, so a later Start builds a new one. A loop result of true
 * pauses the manager. Queued messages go to CommsQueueManager, and queuing restarts sending unless
 * the manager is stopped.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Business;
using Smartphone.Core.DAL;
using Serilog;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.SAL
{
    [Obsolete("Superseded by BackgroundManager. This class is for iOS platform to register IBackgroundService")]
    public class BackgroundSyncManager : BackgroundManager {}

    public abstract class BackgroundManager : IService, IBackgroundService
    {
        protected BackgroundManager()
        {
            _messageSender = ServiceRegistry.RequestService<IMessegeSender>();
        }

        /// <summary>
        /// Static, so Start and StopService are serialised across all instances rather than per
        /// instance.
        /// </summary>
        private static readonly object _syncObject = new object();

        public CancellationTokenSource TokenSource;

        private Task _task;
        private readonly IMessegeSender _messageSender;

        public Func<CommsMessage, bool> MessageIsForUser { get; set; }

        public event EventHandler OnCommsQueueError;

        public SyncManagerState State { get; protected set; } = SyncManagerState.Stopped;

        public virtual void Start()
        {
            lock (_syncObject)
            {
                if (_task == null)
                {
                    TokenSource = new CancellationTokenSource();

                    _task = new Task(() =>
                    {
                        // Result blocks this background thread until the loop ends; a true result
                        // pauses the manager from inside its own task.
                        var qFull = _messageSender?.Loop(TokenSource.Token);
                        if (qFull != null && qFull.Result)
                            Pause();
                    }, TaskCreationOptions.LongRunning);

                    _task.Start();
                }

                State = SyncManagerState.Started;
            }
        }

        public virtual void Stop()
        {
            StopService(SyncManagerState.Stopped);
        }

        public virtual void StopService(SyncManagerState state)
        {
            lock (_syncObject)
            {
                if (_task != null)
                {
                    // Cancellation is only requested and the task is not awaited. Clearing _task
                    // lets the next Start create a fresh task and token.
                    TokenSource.Cancel();
                    _task = null;
                }

                State = state;
            }
        }

        public void Resume()
        {
            Start();
        }

        public void Pause()
        {
            StopService(SyncManagerState.Paused);
        }

        public enum SyncManagerState
        {
            Started,
            Stopped,
            Paused,
            /// <summary>
            /// Alias with the same value as Started.
            /// </summary>
            Active = Started
        }

        public virtual void QueueMessage(CommsMessage message)
        {
            ServiceRegistry.RequireService<CommsQueueManager>().AddItem(message);
            // Queuing resumes a paused manager, while a stopped one stays stopped.
            if (State != SyncManagerState.Stopped)
                Resume();
        }

        public int QueuedMessageCount()
        {
            // Where throws if MessageIsForUser has not been set.
            return ServiceRegistry.RequireService<CommsQueueManager>().GetItems().Where(MessageIsForUser).Count();
        }
    }
}
