/*
 * Handler signature for IGpsPositionService.PositionChanged, taking only the event args.
 */
namespace Smartphone.Core.Device.Gps
{
    public delegate void PositionChangedEventHandler(PositionChangedEventArgs args);
}
