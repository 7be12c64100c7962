/*
 * Stops the GPS tracking manager if one is registered, leaving the position service untouched.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class StopGpsTrackingHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var trackingManager = ServiceRegistry.RequestService<IGpsTrackingManager>();
            // Reports success even when there is no manager to stop.
            trackingManager?.Stop();

            return Task.FromResult(true);
        }
    }
}
