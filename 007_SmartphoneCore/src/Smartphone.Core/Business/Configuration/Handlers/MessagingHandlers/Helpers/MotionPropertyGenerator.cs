/*
 * Each generator asks the service registry for the motion service. It returns whether the device
 * is stationary, or its current motion type, or null when no service is registered.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Motion;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class MotionStationaryPropertyGenerator : PropertyGenerator
	{
		public override object GetValue(EvaluationContext context)
		{
			var service = ServiceRegistry.RequestService<IMotionService>();
			return service?.IsStationary;
		}
	}
	public class MotionTypePropertyGenerator : PropertyGenerator
	{
		public override object GetValue(EvaluationContext context)
		{
			var service = ServiceRegistry.RequestService<IMotionService>();
			return service?.CurrentMotionType;
		}
	}
}
