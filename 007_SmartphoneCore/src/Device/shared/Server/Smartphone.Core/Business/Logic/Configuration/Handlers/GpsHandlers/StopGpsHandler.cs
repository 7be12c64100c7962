/*
 * Stops only the GPS position service if one is registered; the initialiser and tracking manager
 * are left running.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class StopGpsHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var positionService = ServiceRegistry.RequestService<IGpsPositionService>();
            // Reports success even when there is no service to stop.
            positionService?.Stop();

            return Task.FromResult(true);
        }
    }
}
