/*
 * Location accuracy modes, ranging from off through sensors only and battery saving to high
 * accuracy.
 */
namespace Smartphone.App.Android.Business.Providers
{
    public enum LocationAccuracyMode
    {
        LocationModeOff,
        LocationModeSensorsOnly,
        LocationModeBatterySaving,
        LocationModeHighAccuracy
    }
}
