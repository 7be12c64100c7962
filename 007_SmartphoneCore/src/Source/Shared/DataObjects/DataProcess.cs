using System;
using SQLite;
using Smartphone.Core.Business.Contracts;

namespace Smartphone.Core.Business.DataObjects
{
    // this class is used for deserializing the Name and Timestamp for each Process from DataApplication
    public class DataProcessInfo
    {
        public string Name { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
    }

    /// <summary>
    /// SQLite row holding one process configuration of an application.
    /// </summary>
    public class DataProcess : IBusinessEntity
    {
        [PrimaryKey]
        public int Id { get; set; }

        // links DataProcess to DataApplication
        [Indexed]
        public int ApplicationId { get; set; }

        /// <summary>
        /// Not stored; wraps UtcTimestampTicks. Local values are converted first, so 12:00 local at
        /// UTC+2 is kept as 10:00 UTC; others keep their ticks.
        /// </summary>
        [Ignore]
        public DateTime Timestamp
        {
            get
            {
                return new DateTime(UtcTimestampTicks, DateTimeKind.Utc);
            }

            set
            {
                UtcTimestampTicks = (value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value).Ticks;
            }
        }

        public string Configuration { get; set; }

        public long UtcTimestampTicks { get; set; }
    }
}
