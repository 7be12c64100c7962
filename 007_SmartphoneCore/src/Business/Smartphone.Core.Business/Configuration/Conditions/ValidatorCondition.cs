/*
 * Delegates entirely to the configured validator. The evaluation context is not used.
 */
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ValidatorCondition : ValueConditionBase
    {
        public IValidator Validator { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            return this.Validator.Evaluate(value);
        }
    }
}
