/*
 * Geofence change kinds passed to a watcher's ChangeDelegate; Insert equals Add.
 */
namespace Smartphone.Core.DAL
{
    public enum GeofenceChangeType
    {
        Add,
        Remove,
        Insert = Add
    }
}
