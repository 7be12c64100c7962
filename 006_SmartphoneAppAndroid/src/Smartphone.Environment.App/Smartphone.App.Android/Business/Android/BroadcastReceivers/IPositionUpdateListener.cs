/*
 * Callback contract for receiving a new Android Location.
 */
using Android.Locations;

namespace Smartphone.App.Android.Business.Android.BroadcastReceivers
{
    public interface IPositionUpdateListener
    {
        void UpdatePosition(Location location);
    }
}
