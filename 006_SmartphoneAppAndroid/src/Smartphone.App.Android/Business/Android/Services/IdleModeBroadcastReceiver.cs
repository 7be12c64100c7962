/*
 * Logs when the device enters or leaves Doze idle mode. Register attaches this instance at runtime
 * for the idle-mode-changed broadcast, and _isRegistered prevents a second registration.
 * Unregister detaches only when that flag is set. OnReceive asks PowerManager for the current idle
 * state and logs it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Android.Services
{
    [BroadcastReceiver(Enabled = true)]
    public class IdleModeBroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Tracks runtime registration of this instance, because registering or unregistering a
        /// receiver twice is what the Register and Unregister guards avoid.
        /// </summary>
        bool _isRegistered = false;
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == "android.os.action.DEVICE_IDLE_MODE_CHANGED")
            {
                var pm = (PowerManager)context.GetSystemService(Context.PowerService);
                var _logginHandler = ServiceRegistry.RequestService<ILoggingHandler>();

                if (pm != null && pm.IsDeviceIdleMode)
                {
                    _logginHandler?.LogMessage(LoggingLevel.Debug, $"Device entered doze mode...");
                }
                else
                    _logginHandler?.LogMessage(LoggingLevel.Debug, $"Device exited doze mode! powerManager is not null ? {pm != null}");
            }
        }

        public Intent Register(Context context)
        {
            // Returns null when already registered; otherwise it returns what RegisterReceiver
            // returns.
            if (_isRegistered)
                return null;
            try
            {
                return context.RegisterReceiver(this, new IntentFilter("android.os.action.DEVICE_IDLE_MODE_CHANGED"));
            }
            finally
            {
                // Because this runs in finally, the flag becomes true even if RegisterReceiver
                // throws.
                _isRegistered = true;
            }
        }
        public bool Unregister(Context context)
        {
            if (!_isRegistered) return false;//don't unregister If it hasn't been registered.
            return UnregisterInternal(context);
        }
        private bool UnregisterInternal(Context context)
        {
            context.UnregisterReceiver(this);
            // The flag is cleared only after UnregisterReceiver returns, so if that call throws
            // the receiver still counts as registered.
            _isRegistered = false;
            return true;
        }
    }
}
