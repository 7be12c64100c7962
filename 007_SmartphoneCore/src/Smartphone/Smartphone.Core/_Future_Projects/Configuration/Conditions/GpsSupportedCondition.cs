/*
 * Reads the device's GPS support status. Enabled always passes, and WhileInUse passes only when
 * RequireAlways is off. Any other status, or a missing device info service, fails.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class GpsSupportedCondition : ConditionBase
	{
		public bool RequireAlways { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDeviceInfoService deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
			
			if (deviceInfo == null)
				return false;
			
			if (deviceInfo.GpsSupport == GpsStatus.Enabled)
				return true;

			if (!RequireAlways && deviceInfo.GpsSupport == GpsStatus.WhileInUse)
				return true;

			return false;
		}
	}
}
