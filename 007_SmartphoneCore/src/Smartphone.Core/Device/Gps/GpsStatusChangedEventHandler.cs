/*
 * Handler signature for IGpsPositionService.StatusChanged, taking only the event args with no
 * sender.
 */
namespace Smartphone.Core.Device.Gps
{
    public delegate void GpsStatusChangedEventHandler(GpsStatusChangedEventArgs args);
}
