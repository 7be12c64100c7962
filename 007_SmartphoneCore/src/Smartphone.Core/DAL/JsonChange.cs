namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Represents the action taken on a given object, used in stream calls to determine what action to take and in what order.
    /// </summary>
    public enum JsonChange
    {
        /// <summary>
        /// Add the object to the database.
        /// </summary>
        Add,

        /// <summary>
        /// Update an existing entry.
        /// </summary>
        Update,

        /// <summary>
        /// Delete an old entry.
        /// </summary>
        Delete,

        /// <summary>
        /// A change occured but not one that this device cares about.
        /// </summary>
        Ignore
    }
}
