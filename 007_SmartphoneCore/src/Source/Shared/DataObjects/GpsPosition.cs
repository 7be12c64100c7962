/*
 * Holds a single GPS reading. The constructor gives each instance a new random Guid that can only
 * be set privately, and HDOP, satellites in view and fix type are nullable so that missing
 * readings stay null.
 */
using System;

namespace Smartphone.Core.Business.DataObjects
{
    // a JSON-friendly description of a GPS position
    public class GpsPosition
    {
        public GpsPosition()
        {
            GpsPositionId = Guid.NewGuid();
        }

        public Guid GpsPositionId { get; private set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset DateCreated { get; set; }
        public double Altitude { get; set; }
        public double Speed { get; set; }
        public double Heading { get; set; }
        public short? HDOP { get; set; }
        public byte? SatellitesInView { get; set; }
        public byte? GPSFixType { get; set; }
    }
}
