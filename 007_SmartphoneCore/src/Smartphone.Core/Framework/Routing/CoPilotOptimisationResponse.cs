/*
 * Returns a result code and the jobs in optimised order, each with its run order, an optional
 * advised ETA and state values.
 */
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public class CoPilotOptimisationResponse
    {
        public OptimisationResult Result { get; set; }
        
        public List<OptimisationJobResponse> OptimisedJobs { get; set; }
    }

    public class OptimisationJobResponse
    {
        public string WorkOrderId { get; set; }

        public int RunOrder { get; set; }
        
        public DateTimeOffset? AdvisedETA { get; set; }

        /// <summary>
        /// Formats the ETA as 24-hour hours and minutes in its own offset, so 14:05+01:00 gives
        /// "14:05"; a null ETA stays null.
        /// </summary>
        public string FormattedETA => AdvisedETA == null ? (string)null : AdvisedETA.Value.ToString("HH:mm");
        
        public int OptimisationState { get; set; }

        public OptimisationStopResult OptimisationStopResult { get; set; }
    }
}
