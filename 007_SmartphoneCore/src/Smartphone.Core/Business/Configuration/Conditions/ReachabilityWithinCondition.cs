using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// A condition that checks the network status of the client application, to see whether one of any desired status is present
    /// </summary>
    public class ReachabilityWithinCondition : ConditionBase
    {
        /// <summary>
        /// The network status(es) being checked for by this condition
        /// </summary>
        /// <value>The desired status.</value>
        public List<NetworkStatus> DesiredStatuses { get; set; }

        /// <summary>
        /// Evaluates the condition against the current network status, using the specified context to facilitate comparison
        /// </summary>
        /// <param name="context">The evaluation context</param>
        /// <param name="value">The value to use in evaluation (for value conditions). Unused for reachability conditions</param>
        /// <returns>true if the desired status is currently met, false otherwise</returns>
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            // A missing server API gives false.
            var serverApi = ServiceRegistry.RequestService<IServerApi>();

            // A null or empty DesiredStatuses list never matches. Otherwise the current network
            // status must equal one of the listed statuses.
            return serverApi != null && DesiredStatuses != null && DesiredStatuses.Any() && DesiredStatuses.Contains(serverApi.CurrentNetworkStatus);
        }        
    }
}
