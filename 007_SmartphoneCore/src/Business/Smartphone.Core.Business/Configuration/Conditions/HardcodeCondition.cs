/*
 * Gives a fixed result taken from configuration. The context and the value are ignored.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class HardcodeCondition : ConditionBase
    {
        public bool Value { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            return this.Value;
        }
    }
}
