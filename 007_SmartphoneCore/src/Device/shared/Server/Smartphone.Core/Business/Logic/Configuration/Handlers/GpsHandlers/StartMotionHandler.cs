/*
 * Starts the motion service if one is registered, and reports success either way.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Motion;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class StartMotionHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var motionService = ServiceRegistry.RequestService<IMotionService>();
            // A missing service is skipped without error.
            motionService?.Start();

            return Task.FromResult(true);
        }
    }
}
