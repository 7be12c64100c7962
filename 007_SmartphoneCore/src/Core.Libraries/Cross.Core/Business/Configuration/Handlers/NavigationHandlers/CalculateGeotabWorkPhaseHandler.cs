/*
 * Runs PhaseHelper.CalculatePhases over an accumulated JSON array held in the context, then writes
 * that array back under the same property.
 */
using System;

using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class CalculateGeotabWorkPhaseHandler : SharedActionHandler
    {
        /// <summary>
        ///     Name of the property to load for the DriverInfo.
        /// </summary>
        public String StateInformationProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Reads from Bag unless ContextSource is set. Any value that is not a JArray,
            // including null, is skipped, and true is still returned.
            if (context.GetProperty(StateInformationProperty, ContextSource ?? EvaluationContextSource.Bag) is JArray accumulatedData)
            {
                PhaseHelper.CalculatePhases(accumulatedData);
                context.UpdateBag(UpdateSource ?? EvaluationContextSource.Bag, StateInformationProperty, accumulatedData);
            }

            return Task.FromResult(true);
        }
    }
}
