/*
 * Started with GpsSettings, takes positions through UpdatePosition until Stop, and reports its
 * state through IsRunning; Configure applies TrackerSettings.
 */
using Smartphone.Core.Business.DataObjects;

namespace Smartphone.Core.Device.Gps
{
    public interface IGpsTrackingManager
    {
        void UpdatePosition(GpsPosition position);

        void Start(GpsSettings settings);

        void Stop();

        bool IsRunning { get; }

        void Configure(TrackerSettings trackerSettings);

        IGpsPositionService GpsManager { get; }
    }
}
