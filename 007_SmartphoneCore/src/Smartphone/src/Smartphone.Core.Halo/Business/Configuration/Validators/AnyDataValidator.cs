/*
 * A value passes when FieldHasDataCondition judges that it holds data, checked against an empty
 * context; the condition is created on the first call and reused afterwards.
 */
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Validators
{
    /// <summary>
    /// Field must have a value to pass validation.
    /// </summary>
    public class AnyDataValidator : IValidator
    {
        private FieldHasDataCondition? _condition;
        
        public bool Evaluate(object? value)
        {
            if (_condition == null)
                _condition = new FieldHasDataCondition();

            return _condition.Evaluate(EvaluationContext.Empty(), value);
        }
    }
}
