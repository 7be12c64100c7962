using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Serilog.Core;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// Maps each task to the token source of its pending timer. A null value means the task is
    /// registered but not running. All map access goes through _lockObject, which is reentrant, so
    /// nested locking is fine.
    /// </summary>
    public class TaskManager : ICommsService, IService
    {
        private readonly object _lockObject = new object();
        private readonly Dictionary<IScheduledTask, CancellationTokenSource?> _scheduledTasks = new Dictionary<IScheduledTask, CancellationTokenSource?>();
        private bool _started;
        private bool _isAuthenticated;
        private ReconnectionTask? _reconnecter;
        
        /// <summary>
        /// Run some logic on transition from paused state to unpaused while in-part of a transaction.
        /// A case being when Bluetooth shuts off and back on while in a transaction in Application.
        /// At that point, though we are unpaused, we would be in bad shape until restarting the main application.
        /// This piece of logic can be used to stop and restart the application where appropriate.
        /// Without setting this to true, we are open to do things like posting and printing in the background
        /// </summary>
        public bool InApplication { get; set; }

        /// <summary>
        /// Add a task but only start if started and not authenticated.
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(IScheduledTask task)
        {
            // Tasks with a flag or any requirement are only registered (null) here. They wait for
            // StartFlaggedTasks, Start or SetIsInApplication. Other tasks start only if the
            // manager is started.
            lock (_lockObject)
                CreateTimerForTask(task, t => string.IsNullOrEmpty(t.TaskFlag) 
                                              && !t.RequiresInApplication 
                                              && !t.RequiresAuthentication 
                                              && !t.RequiresInAppAndAuth);
        }

        /// <summary>
        /// Adds a task unique by TaskId. If a task already exists for the ID, it will be stopped and removed.
        /// </summary>
        public void AddUniqueTask(IScheduledTask task)
        {
            lock (_lockObject){
                if (!string.IsNullOrEmpty(task.TaskId))
                {
                    // On a dictionary, FirstOrDefault yields a default pair whose Key is null when
                    // nothing matches. Only the first task with the same id is replaced.
                    var existingTask = _scheduledTasks.FirstOrDefault(t => t.Key.TaskId == task.TaskId).Key;
                    if (existingTask != null)   
                    {
                        StopTasks(t => t == existingTask);
                        // StopTasks removes only tasks with a zero PollingPeriod, so periodic
                        // tasks need this explicit Remove.
                        _scheduledTasks.Remove(existingTask);
                    }           
                }
                CreateTimerForTask(task, t => string.IsNullOrEmpty(t.TaskFlag) 
                                              && !t.RequiresInApplication 
                                              && !t.RequiresAuthentication 
                                              && !t.RequiresInAppAndAuth);
            }
        }

        /// <summary>
        /// Start all tasks with matching flag
        /// </summary>
        /// <param name="taskFlag"></param>
        public void StartFlaggedTasks(string taskFlag)
        {
            lock (_lockObject)
            {
                // The keys are snapshotted because CreateTimerForTask writes to the map inside the
                // loop. Without forceStart, nothing runs unless the manager is started.
                foreach (var t in _scheduledTasks.Keys.ToList().Where(t => !string.IsNullOrEmpty(t.TaskFlag) && t.TaskFlag == taskFlag))
                    CreateTimerForTask(t, t => true);
            }
        }

        /// <summary>
        /// Stop all tasks with matching flag
        /// </summary>
        /// <param name="taskFlag"></param>
        public void StopFlaggedTasks(string taskFlag)
        {
            lock (_lockObject)
                StopTasks(t => !string.IsNullOrEmpty(t.TaskFlag) && t.TaskFlag == taskFlag);
        }

        /// <summary>
        /// Will stop scheduled task if any exists with the supplied TaskId
        /// </summary>
        /// <param name="taskId"></param>
        public void SuspendTask(string taskId)
        {
            lock (_lockObject)
                StopTasks(t => !string.IsNullOrEmpty(t.TaskId) && t.TaskId == taskId);
        }

        /// <summary>
        /// Will start scheduled task if any exists with the supplied TaskId
        /// </summary>
        /// <param name="taskId"></param>
        public void ResumeTask(string taskId)
        {
            lock (_lockObject)
            {
                foreach (var t in _scheduledTasks.Keys.ToList().Where(t => !string.IsNullOrEmpty(t.TaskId) && t.TaskId == taskId))
                    CreateTimerForTask(t, t => true);
            }
        }

        public void Initialize()
        {
            lock (_lockObject)
            {
                // Runs once. _started is set before AddTask, so plain tasks without requirements
                // start immediately.
                if (_started) return;
                _started = true;
                var cm = ServiceRegistry.RequireService<IConfigurationManager>();
                foreach (var t in cm.Tasks)
                    AddTask(t);
            }
        }

        public virtual void SetAppTasks()
        {
            lock (_lockObject)
            {
                // Stop and clear all tasks. This will be typically be from the default config, and will
                // one track the Logon task.
                StopTasks(_ => true);
                // Tasks are stopped before clearing so their timers are cancelled. Any run that
                // still fires finds no entry and does nothing.
                _scheduledTasks.Clear();
                var cm = ServiceRegistry.RequireService<IConfigurationManager>();
                // Add any tasks in the app config file.
                foreach (var t in cm.Tasks)
                    AddTask(t);
                // Only add the config update task in the app phase, as we may be fed
                // the config update information from the inital or bootstrap configuration.
                if (cm.ConfigurationUpdateProvider?.UpdateTask != null)
                {
                    cm.ConfigurationUpdateProvider.SetPoll(cm.ConfigurationPollPeriod);
                    AddTask(cm.ConfigurationUpdateProvider.UpdateTask);
                }
                if (cm.LoggingPollPeriod.HasValue)
                {
                    var logTask = new LoggingTask(cm.LoggingPollPeriod);
                    AddTask(logTask);
                }
            }
        }

        /// <summary>
        /// Start task manager.
        /// </summary>
        public void Start()
        {
            lock (_lockObject)
            {
                // Dropping the reconnecter from the map turns any pending reconnect run into a
                // no-op.
                _started = true;
                if (_reconnecter != null)
                {
                    _scheduledTasks.Remove(_reconnecter);
                    _reconnecter = null;
                }
                // Repeated calls while authenticated stop here. Tasks with an EnvironmentName are
                // started only by Start(environmentName).
                if (_isAuthenticated)
                    return;
                _isAuthenticated = true;

                foreach (var t in _scheduledTasks.Keys.ToList()
                    .Where(t => string.IsNullOrEmpty(t.TaskFlag) 
                                                  && ((t.RequiresAuthentication
                                                          || (t.RequiresInAppAndAuth && InApplication))
                                                              && String.IsNullOrEmpty(t.EnvironmentName))))
                    CreateTimerForTask(t, t => true);
            }
        }
        
        /// <summary>
        /// Start task manager after environment switch.
        /// </summary>
        public void Start(string environmentName)
        {
            lock (_lockObject)
            {
                _started = true;
                _isAuthenticated = true;
                if (_reconnecter != null)
                {
                    _scheduledTasks.Remove(_reconnecter);
                    _reconnecter = null;
                }
                // Only tasks not already running (null value) are started. The list is
                // materialised because the loop writes to the map.
                foreach (var t in _scheduledTasks.Where(t => t.Value == null && string.IsNullOrEmpty(t.Key.TaskFlag) 
                                                                             && ((t.Key.RequiresAuthentication
                                                                                      || (t.Key.RequiresInAppAndAuth && InApplication)) 
                                                                                  && t.Key.EnvironmentName == environmentName)).ToList())
                    CreateTimerForTask(t.Key, t => true);
            }
        }

        /// <summary>
        /// Stop task manager after environment switch.
        /// </summary>
        public void Stop(string environmentName)
        {
            lock (_lockObject)
            {
                StopTasks(t => (t.RequiresAuthentication
                                   || t.RequiresInAppAndAuth)
                               && String.IsNullOrEmpty(t.TaskFlag) && t.EnvironmentName == environmentName);
                // Cleared so that the next Start() starts the authenticated tasks again.
                _isAuthenticated = false;
            }
        }
        
        public void Stop()
        {
            lock (_lockObject)
            {
                // No-op when not started. Stops authenticated tasks of every environment and flag.
                if (!_started)
                    return;
                _started = false;
                StopTasks(t => (t.RequiresAuthentication
                                   || t.RequiresInAppAndAuth));
                _isAuthenticated = false;
            }
        }

        //we have broken communication. initial will put off the first retry till time runs out.
        public void Pause(bool wantReconnection = false, int? brokenRetry = null)
        {
            lock (_lockObject)
            {
                // Only running tasks are marked; tasks with ContinueWithNoComms keep their timers.
                foreach (var t in _scheduledTasks.Where(t => t.Value != null && !t.Key.ContinueWithNoComms))
                    t.Key.Paused = true;
                // Paused tasks with a zero period are removed by StopTasks, so Resume does not
                // restart them.
                StopTasks(t => t.Paused && !t.ContinueWithNoComms);
                if (wantReconnection)
                    Retry(brokenRetry);
            }
        }

        public void Resume()
        {
            // If nothing was paused, the manager is started instead. Start takes the lock itself,
            // so it is called between the two locked blocks.
            var anyNewTask = false;
            lock (_lockObject)
                anyNewTask = _scheduledTasks.Keys.Any(t => t.Paused);
            if (!anyNewTask)
                Start();

            lock (_lockObject)
            {
                if (_reconnecter != null)
                {
                    _scheduledTasks.Remove(_reconnecter);
                    _reconnecter = null;
                }
                foreach (var t in _scheduledTasks.Keys.ToList().Where(t => t.Paused))
                {
                    t.Paused = false;
                    // forceStart restarts paused tasks even while the manager is stopped.
                    CreateTimerForTask(t, t => true, true);
                }
            }
        }
        
        /// <summary>
        /// Retry communication. This task will reschedule itself with a longer and longer wait
        /// until we get a signal that we are good.
        /// </summary>
        /// <param name="brokenRetry"></param>
        public void Retry(int? brokenRetry = null)
        {
            // Takes no lock itself; Pause calls it while holding the lock. Removing the old
            // reconnecter makes its pending run a no-op.
            if (_reconnecter != null)
            {
                _scheduledTasks.Remove(_reconnecter);
                _reconnecter = null;
            }
            _reconnecter = new ReconnectionTask(brokenRetry);
            // Forced, so retries run even while the manager is stopped.
            CreateTimerForTask(_reconnecter, t => true, true);
        }

        public void SetIsInApplication(bool isInApp)
        {
            InApplication = isInApp;
            if (!isInApp)
            {
                // StopTasks locks internally.
                StopTasks(t => t.RequiresInApplication || t.RequiresInAppAndAuth); 
                return;
            }
            
            lock (_lockObject)
            {
                // Tasks needing the app start, forced even when the manager is stopped. Tasks
                // needing both app and authentication start only once authenticated.
                foreach (var t in _scheduledTasks.Keys.ToList()
                             .Where(t =>  string.IsNullOrEmpty(t.TaskFlag) 
                                              && (t.RequiresInApplication
                                              || (t.RequiresInAppAndAuth && _isAuthenticated))))
                    CreateTimerForTask(t, t => true, true);
            }
        }

        private void StopTasks(Func<IScheduledTask, bool> predicate)
        {
            lock (_lockObject)
            {
                // Cancelling and nulling the entry makes the pending timer and CompleteTask skip.
                // One-shot tasks (zero period) are removed entirely; periodic ones stay registered
                // for a later restart.
                foreach (var t in _scheduledTasks.Keys.ToList().Where(predicate))
                {
                    CancellationTokenSource? tokenSource = _scheduledTasks[t];
                    if (tokenSource != null)
                    {
                        _scheduledTasks[t] = null;
                        tokenSource.Cancel(false);
                        if (t.PollingPeriod.TotalSeconds == 0)
                            _scheduledTasks.Remove(t);
                    }
                }
            }
        }

        private void CreateTimerForTask(IScheduledTask task, Func<IScheduledTask, bool> predicate, bool forceStart = false)
        {
            lock (_lockObject)
            {
                // A task failing this check is marked not running. If it had a pending run, that
                // run finds null and does nothing.
                if ((_started || forceStart) && predicate(task))
                {
                    // Cancels the old timer so that restarting a task never leaves two timers for
                    // it.
                    if (_scheduledTasks.TryGetValue(task, out var runningSource) && runningSource != null)
                        runningSource.Cancel(false);
                    var tokenSource = new CancellationTokenSource();
                    _scheduledTasks[task] = tokenSource;
                    SetTask(tokenSource, task, true);
                    return;
                }
                _scheduledTasks[task] = null;
            }
        }

        public DynamicFormViewModelShared? ViewModel { get; set; }

        private bool TryGetTaskToken(IScheduledTask task, out CancellationTokenSource? tokenSource)
        {
            lock (_lockObject)
                return _scheduledTasks.TryGetValue(task, out tokenSource);
        }

        private async void CompleteTask(object? state)
        {
            var task = state as IScheduledTask;
            // Runs only while the task is still registered with a live token source.
            if (task != null && TryGetTaskToken(task, out CancellationTokenSource? cancellationTokenSource))
                if (cancellationTokenSource != null)
                {
                    // first do what we have to
                    try
                    {
                        var hasNewData = await task.PerformSync();
                        // Notifications are raised only when PerformSync reports new data and a
                        // ViewModel is set. TaskNotificationsActionData overwrites each
                        // notification's Data.
                        if (task.TaskNotifications != null && task.TaskNotifications.Any() && ViewModel != null && hasNewData)
                        {
                            foreach (var t in task.TaskNotifications)
                            {
                                if (task.TaskNotificationsActionData != null)
                                {
                                    t.Data = task.TaskNotificationsActionData;
                                }
                                ViewModel.ProcessEvent(t);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed sync is still rescheduled below.
                        ExceptionHandler.ProcessException(e, ViewModel);
                    }
                    // Now set the poll/set the new timer as needed
                    lock (_lockObject)
                    {
                        // Updated first so that the next delay uses the new period, for example
                        // the growing backoff of ReconnectionTask. If the token was cancelled
                        // during the sync, the new delay is cancelled and the chain ends.
                        task.UpdatePollingPeriod();
                        SetTask(cancellationTokenSource, task);
                    }
                }
        }

        /// <summary>
        /// Writes to the map; every caller shown holds _lockObject.
        /// </summary>
        public void SetTask(CancellationTokenSource tokenSource, IScheduledTask task, bool initial = false)
        {
            TimeSpan? dueTime = null;
            if (task.ScheduledTime != null)
            {
                // Only the time of day is used. For example, 02:00 checked at 23:00 gives -21 h,
                // plus 24 h makes 3 h. Scheduled tasks ignore PollingPeriod and one-shot removal.
                dueTime = task.ScheduledTime.Value.TimeOfDay - DateTime.Now.TimeOfDay;
                if (dueTime.Value.TotalMilliseconds < 0)
                    // already passed today
                    dueTime = dueTime.Value.Add(TimeSpan.FromDays(1));
            }
            else
            {
                // The first run waits DueTime; later runs wait PollingPeriod.
                dueTime = initial ? task.DueTime : task.PollingPeriod;
                // If this is not the initial start and we want no polling, the the time is 0 and we have done the task already
                // so time to delete the task
                if (!initial && task.PollingPeriod.TotalSeconds == 0)
                {
                    // We need to mark as inactive before removing,
                    // otherwise tokenSource will be null and CompleteTask will stomp the timer logic
                    _scheduledTasks[task] = null;
                    // Removed before the run below is queued. That run finds no entry, so the
                    // one-shot task ends.
                    _scheduledTasks.Remove(task);
                }
            }
            // A null due time schedules nothing, and the task stays registered but never runs.
            if (dueTime.HasValue)
            {
                // A zero due time runs at once on the thread pool.
                if (dueTime == TimeSpan.Zero)
                    Task.Run(() => CompleteTask(task), tokenSource.Token);
                else
                    Task.Delay(dueTime.Value, tokenSource.Token)
                        .ContinueWith((wt) => { CompleteTask(task); }, tokenSource.Token);
            }
        }
    }
}
