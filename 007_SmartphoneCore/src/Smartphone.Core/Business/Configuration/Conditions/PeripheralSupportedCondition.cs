/*
 * Passes when the registered PeripheralManager reports PeripheralType as supported; context and
 * value are ignored, and a missing manager fails the condition.
 */
using Smartphone.Core.Device;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class PeripheralSupportedCondition : ConditionBase
    {
        public PeripheralType PeripheralType { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            var pm = ServiceRegistry.RequestService<PeripheralManager>();
            return pm != null && pm.IsPeripheralSupported(PeripheralType);
        }
    }
}
