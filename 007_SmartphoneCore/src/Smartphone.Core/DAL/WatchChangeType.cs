/*
 * The change kinds an IDatabaseWatcher receives in ProcessChange: add, update or remove.
 */
namespace Smartphone.Core.DAL
{
    public enum WatchChangeType
    {
        Add, 
        Update,
        Remove
    }
}
