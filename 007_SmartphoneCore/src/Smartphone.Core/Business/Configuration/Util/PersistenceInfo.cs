using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Util
{
    /// <summary>
    /// Describes how JSON objects of one entity are stored in the database: the table, the property that
    /// identifies an object, its timestamp, and the properties that get their own columns for filtering.
    /// </summary>
    public class PersistenceInfo
    {
        /// <summary>
        /// The entity (table) name.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// The property of an object that holds its id.
        /// </summary>
        public string IdProperty { get; set; }

        /// <summary>
        /// A JSON path to the id, used instead of <see cref="IdProperty"/> when the id is nested.
        /// </summary>
        public string IdSelectorPath { get; set; }

        /// <summary>
        /// The property of an object that holds its last modified time, stored in its own column.
        /// </summary>
        public string TimestampProperty { get; set; }

        /// <summary>
        /// Properties stored in their own columns so that objects can be filtered on them.
        /// </summary>
        public List<string> FilterProperties { get; set; }
    }
}
