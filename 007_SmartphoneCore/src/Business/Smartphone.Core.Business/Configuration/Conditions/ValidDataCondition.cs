/*
 * Passes only when the property found under PropertyName has a validator and that validator
 * accepts the value. A missing property or a missing validator gives false.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ValidDataCondition : ValueConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {

            PropertyMetadata propertyToArrange = Configuration.FindProperty(PropertyName);

            return (propertyToArrange != null && propertyToArrange.Validator != null && propertyToArrange.Validator.Evaluate(value));
        }

    }
}
