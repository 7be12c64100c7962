/*
 * The Android BackgroundManager: it drains queued messages when the device has a network
 * connection and otherwise falls back to BackgroundAlarmService. On API 26 and above, the
 * constructor creates the low-importance channel used by the alarm notification. Start runs under
 * a static lock. It may first stop a non-repeating alarm service. Then, if no task exists, it
 * starts one long-running task that either calls the message sender's Loop or launches the alarm
 * service with a growing attempt number, and in both cases may call Pause. StopService(state)
 * cancels the token and drops the task so the next Start builds a fresh one.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;

namespace Smartphone.App.Android.Business.Android.Services
{
    public class BackgroundSyncService : BackgroundManager
    {
        public BackgroundSyncService()
        {
           _connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
           if ((int)Build.VERSION.SdkInt >= 26)
           {
               var notificationManager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
               // The channel is looked up first so that constructing the service again does not
               // recreate it. BackgroundAlarmService posts its notification on this same channel
               // id.
               var channel = notificationManager.GetNotificationChannel(AlarmManagerId);
               if (channel == null)
               {
                   channel = new NotificationChannel(AlarmManagerId,
                       DynamicControlHelpers.CurrentLabel(AppMessages.AlarmNotificationChannelLabel),
                       NotificationImportance.Low)
                   {
                       Description = DynamicControlHelpers.CurrentLabel(AppMessages.AlarmNotificationDescription)
                   };
                   notificationManager.CreateNotificationChannel(channel);
               }
           }
        }

        private static readonly object SyncObject = new object();
        private const string Tag = "backgroundsync";
        private IMessegeSender _messageSender;
        private readonly ConnectivityManager _connectivityManager;
        public static readonly string AlarmManagerId = "AlarmManager notification";
        private Task _task;

        /// <summary>
        /// After attempts 0 through 11, every later offline run reuses attempt number 11.
        /// </summary>
        private const int _alarmRetryCountMax = 11;
        private int _alarmcount;
        private bool _reachedcap;

        // Global Intent to run alarm
        private Intent _alarmIntent;
        public override void Start()
        {
            _messageSender = ServiceRegistry.RequireService<IMessegeSender>();
            lock (SyncObject)
            {
                //Android is removing the requirement for background services, and the promenint foreground service notification is causing issues for users. Cancel and rerun.
                if (_alarmIntent != null && BackgroundAlarmService.IsServiceStarted && !BackgroundAlarmService.IsRepeat)
                {
                   StopService();
                }

                if (_task == null)
                {
                    TokenSource = new CancellationTokenSource();
                    // Connectivity is sampled once, before the task runs. If ActiveNetworkInfo is
                    // null, hasComms is null and the task takes the offline branch.
                    var hasComms = _connectivityManager.ActiveNetworkInfo?.IsConnectedOrConnecting;
                    _task = new Task(() =>
                    {
                        if (hasComms ?? false)
                        {
                            var result = _messageSender?.Loop(TokenSource.Token);
                            // Only a true result from Loop pauses the manager and clears the retry
                            // counters. A false or missing result changes neither.
                            if (result != null && result.Result)
                            {
                                Pause();
                                _reachedcap = false;
                                _alarmcount = 0;
                            }
                        }
                        else
                        {
                            // In repeat mode the alarm service keeps rescheduling itself, so no
                            // new start intent is sent.
                            if (!BackgroundAlarmService.IsRepeat)
                            {
                                // Trace: attempts go out as 0, 1, … 11 while _alarmcount++ climbs
                                // to 12. On the next run 12 > 11 sets _reachedcap and resets the
                                // count, and from then on each run sends 11 without incrementing
                                // until a successful Loop clears the cap.
                                if (_alarmcount > _alarmRetryCountMax && !_reachedcap)
                                {
                                    _reachedcap = true;
                                    _alarmcount = 0;
                                }

                                _alarmIntent = new Intent(global::Android.App.Application.Context, typeof(BackgroundAlarmService));
                                _alarmIntent.SetAction(ServiceConstant.ActionStartService);
                                _alarmIntent.PutExtra("attemptNumber", _reachedcap ? _alarmRetryCountMax : _alarmcount++);

                                // From API 26 onward a background start must use
                                // StartForegroundService. BackgroundAlarmService calls
                                // StartForeground at the top of its start handling to meet this.
                                if ((int)Build.VERSION.SdkInt >= 26)
                                {
                                    global::Android.Util.Log.Debug("Fluid_alarm", "StartForegroundService called");
                                    global::Android.App.Application.Context.StartForegroundService(
                                        _alarmIntent);
                                }
                                else
                                {
                                    global::Android.App.Application.Context.StartService(
                                        _alarmIntent);
                                }
                            }

                            // Pause runs after every offline pass, whether or not an alarm intent
                            // was sent.
                            Pause();
                        }
                    }, TaskCreationOptions.LongRunning);
                    _task.Start();
                }
                // State becomes Active even when a task from an earlier Start is still held.
                State = SyncManagerState.Active;
            }
        }

        /// <summary>
        /// On API 26 and above the service is stopped directly, and its OnDestroy runs
        /// UnRegisterService. Below that, the stop action is delivered through StartService so the
        /// service unregisters itself.
        /// </summary>
        private void StopService()
        {
            if (_alarmIntent != null)
            {
                _alarmIntent.SetAction(ServiceConstant.ActionStopService);
                if ((int) Build.VERSION.SdkInt >= 26)
                {
                    global::Android.Util.Log.Debug("Fluid_alarm", "stopping alarm foreground service.");
                    Application.Context.StopService(_alarmIntent);
                }
                else
                {
                    Application.Context.StartService(_alarmIntent);
                }

                // The intent is disposed and cleared, so the stop check in Start stays off until
                // an offline run builds a new alarm intent.
                _alarmIntent.Dispose();
                _alarmIntent = null;
            }
        }

        /// <summary>
        /// The token is cancelled and the task reference dropped without waiting, so the next Start
        /// creates a new token and task.
        /// </summary>
        public override void StopService(SyncManagerState state)
        {
            lock (SyncObject)
            {
                if (_task != null)
                {
                    TokenSource.Cancel();
                    _task = null;
                }
                State = state;
            }
        }

        public override void QueueMessage(CommsMessage message)
        {
            // The message is queued before Resume is called.
            ServiceRegistry.RequireService<CommsQueueManager>().AddItem(message);
            Resume();
        }
    }
}
