/*
 * Receives activity-transition broadcasts from Google Play services under the action kept in
 * MotionTransitionIntent. It hands each batch of transition events to the EventDetected delegate.
 * Intents that carry no transition result, or a result with no event list, are ignored.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Location;

namespace Smartphone.App.Android.Business.Android.BroadcastReceivers
{
    [BroadcastReceiver(Enabled = true), IntentFilter(new[] { "AndroidMotionServiceTransitionsReceiverAction" })]
    public class TransitionsReceiver : BroadcastReceiver
    {
        // This must stay equal to the literal in the IntentFilter attribute above and to the
        // action used when the transition request is made.
        public static String MotionTransitionIntent = "AndroidMotionServiceTransitionsReceiverAction";
        // This is a public delegate field rather than an event, so callers can assign or invoke it
        // directly.
        public EventHandler<IList<ActivityTransitionEvent>> EventDetected;

        public override void OnReceive(Context context, Intent intent)
        {
            if (ActivityTransitionResult.HasResult(intent))
            {
                var result = ActivityTransitionResult.ExtractResult(intent);
                if (result?.TransitionEvents != null)
                    EventDetected?.Invoke(this, result.TransitionEvents);
            }
        }
    }
}
