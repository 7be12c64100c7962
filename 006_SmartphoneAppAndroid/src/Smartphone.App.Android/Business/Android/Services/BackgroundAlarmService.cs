/*
 * A foreground service that schedules alarms through AlarmReceiver on a start intent and tears
 * them down on a stop intent or on destroy. A start intent puts the service in the foreground on
 * API 26 and above and reads the attemptNumber and repeatTimer extras. It then posts a runnable
 * that sets the alarm after 500 ms; in repeat mode the runnable re-posts itself every 540000 ms.
 * BackgroundSyncService reads the static IsServiceStarted and IsRepeat flags to decide whether to
 * stop or start this service.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Android.Services
{
    [Service(Exported = false, Enabled = true)]
    public class BackgroundAlarmService : Service
    {
        private const int ALARMSERVICE_RUNNING_NOTIFICATION_ID = 10002;
        /// <summary>
        /// This is the delay in ms (nine minutes) between re-posts of the runnable in repeat mode.
        /// </summary>
        private const long _handlerTriggerTime = 540000;

        private AlarmReceiver _alarm;
        /// <summary>
        /// Both flags are static so BackgroundSyncService can read them without an instance. They
        /// stay set until UnRegisterService clears them.
        /// </summary>
        public static bool IsServiceStarted;
        public static bool IsRepeat;

        private Handler _handler;
        private Action _runnable;
        private int _startId;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            _handler = new Handler();
        }

        private void StartForegroundCall()
        {
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                Notification notification = new Notification.Builder(this)
                    .SetContentTitle(AppNameHelper.GetAppName(this))
                    .SetContentText(DynamicControlHelpers.CurrentLabel(AppMessages.AlarmNotificationMessage))
                    .SetSmallIcon(Resource.Mipmap.ic_launcher_foreground)
                    .SetOngoing(true)
                    .SetChannelId(BackgroundSyncService.AlarmManagerId)
                    .Build();
                // On API 26 and above this has to happen soon after StartForegroundService, which
                // is why it runs first in the start branch.
                StartForeground(ALARMSERVICE_RUNNING_NOTIFICATION_ID, notification);
            }

            IsServiceStarted = true;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent != null && intent.Action != null)
            {
                // The receiver is created lazily and kept across start commands.
                if (_alarm == null)
                    _alarm = new AlarmReceiver();
                if (intent.Action.Contains(ServiceConstant.ActionStartService))
                {
                    // Start foreground call immediately to avoid 5 seconds delay to set it
                    StartForegroundCall();

                    _startId = startId;

                    // If the extra is missing, attemptNumber defaults to 1.
                    var count = intent.GetIntExtra("attemptNumber", 1);
                    var repeatTimer = intent.GetBooleanExtra("repeatTimer", false);

                    IsRepeat = repeatTimer;
                    _runnable = () =>
                    {
                        // Repeat mode uses 500 ms. Otherwise the delay is 15000 × 1.5^count ms:
                        // attempt 0 gives 15 s, attempt 2 gives 33.75 s, and attempt 11 gives
                        // about 1297 s (about 21.6 minutes).
                        var timer = repeatTimer ? 500D : Math.Pow(1.5, count) * 15000;

                        _alarm.SetAlarm(this, (long)timer, repeatTimer);
                        // This reads the static IsRepeat at run time rather than the captured
                        // repeatTimer, so UnRegisterService clearing IsRepeat ends the chain.
                        if (IsRepeat)
                            _handler.PostDelayed(_runnable, _handlerTriggerTime);
                    };

                    _handler.PostDelayed(_runnable, 500);
                }
                else if (intent.Action.Equals(ServiceConstant.ActionStopService))
                {
                    UnRegisterService();
                }
            }

            return base.OnStartCommand(intent, flags, startId);
        }

        public override void OnDestroy()
        {
            // Unregistering runs only if StartForegroundCall ran and no stop has cleared the flag
            // since.
            if (IsServiceStarted)
            {
                UnRegisterService();
            }

            base.OnDestroy();
        }

        private void UnRegisterService()
        {
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                StopForeground(true);
            }

            // StopSelf with a start id stops the service only if that id is the most recent start
            // request.
            StopSelf(_startId);

            IsServiceStarted = false;
            IsRepeat = false;
            // The cancel matches only an alarm whose PendingIntent is equal: a broadcast to
            // AlarmReceiver with request code 0.
            PendingIntent pintent = PendingIntent.GetBroadcast(this, 0, new Intent(this, typeof(AlarmReceiver)), 0);
            ((AlarmManager)GetSystemService(AlarmService)).Cancel(pintent);
        }
    }
}
