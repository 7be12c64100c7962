/*
 * Schedules exact wake-up alarms that are delivered back to this same receiver, and reacts when
 * they fire. SetAlarm stores a "repeatTimer" flag in the broadcast intent, and OnReceive reads
 * that flag to choose a branch. A repeat alarm only takes a partial wake lock with a timeout. Any
 * other alarm first asks the server API whether the environment is unauthorized, then starts the
 * BackgroundManager while holding a wake lock. CancelAlarm builds an intent for the same component
 * with request code 0, so AlarmManager matches it to the scheduled one.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;

namespace Smartphone.App.Android.Business.Android.BroadcastReceivers
{
    [BroadcastReceiver(Enabled=true)]
    class AlarmReceiver : BroadcastReceiver
    {
        /// <summary>
        /// 9 × 60 × 1000 = 540000 ms. This caps the wake lock taken for repeat alarms, which is
        /// never released explicitly and relies on this timeout.
        /// </summary>
        private const long _timeout = 9 * (60 * 1000); // 9 minutes

        public override void OnReceive(Context context, Intent intent)
        {
            var isRepeat = intent.GetBooleanExtra("repeatTimer",false);
            ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Debug, $"AlarmReceiver - OnReceive called. is repeat? {isRepeat}");

            var powerManager = (PowerManager)context.GetSystemService(Context.PowerService);
            var loggingWakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "AlarmReceiver");

            if (isRepeat)
            {
                loggingWakeLock?.Acquire(_timeout);
            }
            else
            {
                //system has crashed, we need auth so don't do anything.  
                var systemCrash = ServiceRegistry.RequireService<IServerApi>()?.IsEnvironmentUnauthorized();
                // The result is a bool?, so a missing IServerApi gives null and is treated like an
                // authorized environment.
                if (systemCrash == true)
                    return;

                loggingWakeLock?.Acquire();
                // The pattern match only succeeds when the registered IBackgroundService is a
                // BackgroundManager; any other implementation is skipped, but the wake lock is
                // still released.
                if (ServiceRegistry.RequireService<IBackgroundService>() is BackgroundManager instance)
                {
                    instance?.Start();
                }
                
                // The lock covers only the synchronous part of Start, because it is released as
                // soon as Start returns.
                loggingWakeLock?.Release();
            }
        }

        public void SetAlarm(Context context, long triggerAtMills, bool repeatTimer = false)
        {
            ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Debug,
                $"AlarmReceiver - SetAlarm {triggerAtMills} millsecs.");

            var am = (AlarmManager)context.GetSystemService(Context.AlarmService);
            var intent = new Intent(context, typeof(AlarmReceiver));
            intent.PutExtra("repeatTimer", repeatTimer);
            // Request code 0 and the same component mean every call targets the same
            // PendingIntent. AlarmManager replaces an earlier alarm for an equal PendingIntent, so
            // only one alarm from this receiver is pending.
            var pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Immutable);

            // Below API 23 the plain exact alarm is used; SetExactAndAllowWhileIdle also fires
            // while the device is in Doze.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                // triggerAtMills is a delay rather than a clock time. For example, 60000 fires one
                // minute after the current elapsed-since-boot time, and the alarm wakes the
                // device.
                am.SetExactAndAllowWhileIdle(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + triggerAtMills, pendingIntent);
            }
            else
            {
                am.SetExact(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + triggerAtMills, pendingIntent);
            }
        }

        public void CancelAlarm(Context context)
        {
            var intent = new Intent(context, typeof(AlarmReceiver));
            // Extras are not part of PendingIntent matching, so this intent matches whether the
            // alarm was set with repeatTimer true or false.
            var sender = PendingIntent.GetBroadcast(context, 0, intent, 0);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(sender);
        }
    }
}
