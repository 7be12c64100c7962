/*
 * Handler that looks up the motion service in ServiceRegistry and passes the three configured
 * property names to its BindProperties. With no service registered nothing happens, and the
 * handler always reports success.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Motion;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class BindMotionServicePropertiesHandler : SharedActionHandler
    {
        public string TypeProperty { get; set; }

        public string StationaryProperty { get; set; }

        public string SpeedProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var motionService = ServiceRegistry.RequestService<IMotionService>();
            motionService?.BindProperties(TypeProperty, StationaryProperty, SpeedProperty);
            return Task.FromResult(true);
        }
    }
}
