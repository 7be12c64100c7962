/*
 * Reports whether mobile data is enabled, according to the registered IDeviceInfoService.
 */
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class MobileDataEnabledCondition : ConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            var info = ServiceRegistry.RequestService<IDeviceInfoService>();

            // Without that service, the condition is treated as met.
            if (info == null)
                return true;

            return info.MobileDataEnabled;
        }
    }
}
