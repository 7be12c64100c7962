using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;

namespace Smartphone.App.Android.Business.Android.BroadcastReceivers
{
    /// <summary>
    /// A broadcast receiver that throws an event whenever the network state is altered.
    /// This primarily intended to be a field within an Activity, most Activities do not reload on
    /// network state modification and this handler allows the underlying Activity, or handling
    /// object, to take appropriate action.
    /// </summary>
    [BroadcastReceiver]
    public class NetworkConnectionChangedHandler : BroadcastReceiver
    {
        private bool _isRegistered;

        /// <summary>
        /// Static, so subscribers hear changes from every instance and stay referenced until they
        /// unsubscribe.
        /// </summary>
        public static event EventHandler NetworkConnectionChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            //Some individuals have reported this call is made on rotate, check for extras != null.
            if (intent.Extras != null && !intent.Extras.IsEmpty && NetworkConnectionChanged != null)
            {
                Log.Debug("Network State", "Network state change event");

                NetworkConnectionChanged(this, EventArgs.Empty);
            }
        }

        public Intent Register(Context context, IntentFilter intentFilter)
        {
            try
            {
                // Registers only once until Unregister is called; a repeat call registers nothing
                // and returns null.
                return !_isRegistered ? context.RegisterReceiver(this, intentFilter) : null;
            }

            finally
            {
                _isRegistered = true;
            }
        }

        public bool Unregister(Context context)
        {
            // Skips UnregisterReceiver when not registered, because Android throws for a receiver
            // that is not registered.
            return _isRegistered && UnregisterInternal(context);
        }

        private bool UnregisterInternal(Context context)
        {
            context.UnregisterReceiver(this);
            _isRegistered = false;
            return true;
        }
    }
}
