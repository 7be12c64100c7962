/*
 * Passes when the value's text parses as a 32-bit integer, so 42 passes while 4.2, empty text and
 * null fail.
 */
namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class NumericStringCondition : ValueConditionBase
    {
        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            if (value == null)
                return false;

            int integer;
            return int.TryParse(value.ToString(), out integer);
        }
    }
}
