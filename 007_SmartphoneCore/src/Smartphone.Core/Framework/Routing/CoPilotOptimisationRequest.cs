/*
 * Describes a route optimisation request: start and end addresses, a list of jobs each with an id,
 * address and time window, and a timeout in milliseconds. Addresses carry street fields plus
 * nullable latitude and longitude, so missing coordinates are distinguishable from 0,0.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public class CoPilotOptimisationRequest
    {
        public CoPilotAddress StartPosition { get; set; }
        public CoPilotAddress EndPosition { get; set; }
        public List<OptimisationJobRequest> Jobs { get; set; }
        public int TimeoutMS { get; set; }
    }

    public class OptimisationJobRequest
    {
        public string WorkOrderId { get; set; }

        public CoPilotAddress Address { get; set; }

        public TimeWindow TimeWindow { get; set; }
    }

    public class TimeWindow
    {
        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }
    }

    public class CoPilotAddress
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        public string Country { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }
    }
}
