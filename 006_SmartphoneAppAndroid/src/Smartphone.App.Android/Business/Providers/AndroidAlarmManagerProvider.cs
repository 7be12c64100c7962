/*
 * Starts and stops BackgroundAlarmService by sending it intents from the application context.
 * Start builds the intent and keeps it, and Stop reuses that same intent with the stop action, so
 * Stop only does something after a Start.
 */
using Android.Content;
using Android.Util;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidAlarmManagerProvider : IAlarmManagerProvider
    {
        /// <summary>
        /// Intent from the last Start. It is null before any Start and after Stop, which turns a
        /// repeated Stop into a no-op.
        /// </summary>
        private Intent _alarmIntent;

        public void Start(bool isIdle)
        {
            _alarmIntent = new Intent(global::Android.App.Application.Context, typeof(BackgroundAlarmService));
            _alarmIntent.SetAction(ServiceConstant.ActionStartService);

            // The service reads these extras: repeatTimer is always true here, and isidle carries
            // the caller's flag.
            _alarmIntent.PutExtra("repeatTimer", true);
            _alarmIntent.PutExtra("isidle", isIdle);

            // On API level 26 and above the intent goes through StartForegroundService; lower
            // levels use StartService.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
            {
                Log.Debug("Fluid_alarm", "StartForegroundService called");
                global::Android.App.Application.Context.StartForegroundService(_alarmIntent);
            }
            else
            {
                Log.Debug("Fluid_alarm", "StartService called");
                global::Android.App.Application.Context.StartService(_alarmIntent);
            }
        }

        public void Stop()
        {
            if (_alarmIntent != null)
            {
                Log.Debug("Fluid_alarm", "Stopping AlarmService");
                // The stop request is delivered through the same start calls, with only the action
                // changed.
                _alarmIntent.SetAction(ServiceConstant.ActionStopService);

                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    global::Android.App.Application.Context?.StartForegroundService(_alarmIntent);
                }
                else
                {
                    global::Android.App.Application.Context.StartService(_alarmIntent);
                }

                // Once disposed and cleared, later Stop calls are skipped until Start builds a new
                // intent.
                _alarmIntent.Dispose();
                _alarmIntent = null;
            }
        }
    }
}
