/*
 * Kinds of process event; OnExit is an alias with CloseMap's value, 1.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum ProcessEventType
    {
        GpsPositionChange,
        CloseMap,
        OnExit = CloseMap
    }
}
