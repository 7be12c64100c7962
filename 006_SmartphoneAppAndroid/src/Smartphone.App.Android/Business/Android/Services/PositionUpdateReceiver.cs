/*
 * Turns location broadcasts into PositionChanged events that carry a LocationChangeEventArgs. It
 * accepts both a fused-provider LocationResult and a LocationManager "location" extra. The event
 * is a plain EventHandler, so subscribers must cast its EventArgs to LocationChangeEventArgs to
 * get the Location.
 */
using System;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;

namespace Smartphone.App.Android.Business.Android.Services
{
    [BroadcastReceiver(Enabled = true)]
    public class PositionUpdateReceiver : BroadcastReceiver
    {
        public event EventHandler PositionChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            // For FusedLocationProviderClient.RequestLocationUpdates
            if (LocationResult.ExtractResult(intent) != null)
            {
                var locationResult = LocationResult.ExtractResult(intent);
                // A result can hold several locations; only the last one is forwarded.
                var location = locationResult.LastLocation;

                // A result without a last location raises nothing.
                if (location != null)
                {
                    PositionChanged?.Invoke(this, new LocationChangeEventArgs()
                    {
                        Location = location
                    });
                }
            }
            // For LocationManager.RequestLocationUpdates with method location: LocationListener
            else if (intent.GetParcelableExtra("location") is Location location)
            {
                // This is reached only when the intent carries no LocationResult; a missing or
                // non-Location extra raises nothing.
                PositionChanged?.Invoke(this, new LocationChangeEventArgs()
                {
                    Location = location
                });
            }
        }
    }

    /// <summary>
    /// Event data for PositionUpdateReceiver.PositionChanged, holding the single location taken
    /// from the broadcast.
    /// </summary>
    public class LocationChangeEventArgs : EventArgs
    {
        public Location Location { get; set; }
    }
}
