/*
 * Tests the length of the value's text against optional inclusive bounds, or outside them when
 * Outside is set.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class StringLengthCondition : ConditionBase
    {
        public StringLengthCondition()
        {
            // -1 marks a bound as unset, so an instance with neither bound set accepts any
            // non-null value.
            LowValue = -1;
            HighValue = -1;
        }

        public int LowValue { get; set; }
        public int HighValue { get; set; }
        public bool Outside { get; set; }            

        public override bool Evaluate(EvaluationContext context, object value)
        {
            if (value == null)
                return false;                        
            
            var stringValue = value.ToString();

            // Example: LowValue 2 with HighValue -1 accepts abc of length 3 and rejects a.
            var result = (LowValue == -1 || stringValue.Length >= LowValue) && (HighValue == -1 || stringValue.Length <= HighValue);
            return Outside ? !result : result;
        }
    }
}
