/*
 * Produces a built-in default value chosen by ValueType; only SerialNumber is handled, by reading
 * the device serial number, and every other type yields an empty string.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using System;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class DefaultValueValueGenerator : ValueGenerator
    {
        public DefaultValueType ValueType { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            switch (ValueType)
            {
                case DefaultValueType.SerialNumber:
                    var device = ServiceRegistry.RequestService<IDeviceInfoService>();
                    // The device service is optional, so when it is absent the result is an empty
                    // string rather than an error.
                    if (device == null)
                        return string.Empty;
                    else
                        return device.SerialNumber;
                default:
                    return string.Empty;
            }
        }
    }
}
