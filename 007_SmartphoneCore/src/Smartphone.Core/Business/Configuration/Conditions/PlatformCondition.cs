/*
 * Conditions that test which platform the app runs on, read from the registered
 * IDeviceInfoService; each fails when that service is missing. PlatformCondition compares against
 * a configured name ignoring case. The three fixed classes compare against exact, case-sensitive
 * platform strings, and all ignore context and value.
 */
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class PlatformCondition : ConditionBase
    {
        public string ExpectedPlatform { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            var info = ServiceRegistry.RequestService<IDeviceInfoService>();

            if (info == null) return false;

            // Both sides are lowercased, so a configured name differing only in case still
            // matches; ExpectedPlatform must be set.
            return info.Platform.ToLower() == ExpectedPlatform.ToLower();
        }
    }

    public class iOSCondition : ConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            var info = ServiceRegistry.RequestService<IDeviceInfoService>();

            if (info == null) return false;

            // Exact comparison: a platform string differing only in case fails here, unlike
            // PlatformCondition.
            return info.Platform == "iPhone";
        }
    }

    public class AndroidCondition : ConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            var info = ServiceRegistry.RequestService<IDeviceInfoService>();

            if (info == null) return false;

            return info.Platform == "Droid";
        }
    }

    public class WindowsCondition : ConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            var info = ServiceRegistry.RequestService<IDeviceInfoService>();

            if (info == null) return false;

            return info.Platform == "Windows";
        }
    }
}
