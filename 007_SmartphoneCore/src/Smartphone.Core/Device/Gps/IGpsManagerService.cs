using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Device.Gps
{
    /// <summary>
    /// This service provides a cross platform abstraction for a gps manager.
    /// </summary>
    public interface IGpsPositionService : IService
    {
        /// <summary>
        /// Event signals that the position has changed.
        /// </summary>
        event PositionChangedEventHandler PositionChanged;
        
        /// <summary>
        /// If the gps was disabled or enabled this event will fire.
        /// </summary>
        event GpsStatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Get the last known position.  Will return null if there
        /// is no last position to get.
        /// </summary>
        GpsPosition Position { get; }

        /// <summary>
        /// Get the status of the Gps Service.  Useful when determining
        /// if the app can track or not.
        /// </summary>
        GpsStatus Status { get; }

        /// <summary>
        /// This is an asyncronous call that will generate a new gps position.  This behavior
        /// is because the gps position will not be able to be generated syncronously.
        /// </summary>
        /// <returns>A new position relative to the time the method was called.</returns>
        Task<GpsPosition> GetPositionAsync();

        /// <summary>
        /// The settings for gps.
        /// </summary>
        GpsSettings Settings { get; set; }

        /// <summary>
        /// Change the rate at which gps requests updates for maximum responsiveness.
        /// </summary>
        void RequestUpdatesAtForgroundRate();

        /// <summary>
        /// Change the rate at which gps reqests updates in a background method.
        /// </summary>
        void RequestUpdatesAtBackgroundRate();

        /// <summary>
        /// Stop requesting updates from GPS.
        /// </summary>
        void Pause();

        /// <summary>
        /// Start requesting updates from GPS.
        /// </summary>
        void Resume();
    }
}
