/*
 * Stores an application record in SQLite with Id as its key. Timestamp is not stored itself: it
 * reads and writes UtcTimestampTicks, returns a UTC-kind DateTime, and its setter takes the ticks
 * as given without converting a local time.
 */
using System;
using SQLite;
using Smartphone.Core.Business.Contracts;

namespace Smartphone.Core.Business.DataObjects
{
    public class DataApplication : IBusinessEntity
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Version { get; set; }

        public string BaseUrl { get; set; }

        [Ignore]
        public DateTime Timestamp
        {
            get
            {
                return new DateTime(UtcTimestampTicks, DateTimeKind.Utc);
            }

            set
            {
                UtcTimestampTicks = value.Ticks;
            }
        }

        public string GlobalConfiguration { get; set; }

        public long UtcTimestampTicks { get; set; }

        public string CustomerName { get; set; }

        public ApplicationSource Source { get; set; }

        public string Processes { get; set; }
    }
}
