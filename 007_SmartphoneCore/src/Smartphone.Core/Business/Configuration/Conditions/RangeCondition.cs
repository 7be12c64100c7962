/*
 * Tests whether a numeric value lies within an inclusive range, or outside it when Outside is set,
 * with one bound optionally taken from the property bag. Strings, JSON values and arrays are
 * reduced to a plain value and converted to an int. Any exception along the way gives false.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class RangeCondition : ValueConditionBase
    {
        public int LowValue { get; set; }

        public int HighValue { get; set; }

        public bool Outside { get; set; }

        /// <summary>
        /// Chooses which bound the property bag value replaces: the high bound when true, otherwise
        /// the low bound.
        /// </summary>
        public bool UseHighValueFromPropertyBag { get; set; }

        #region implemented abstract members of Condition

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            string stringValue;
            JValue jValue;

            try
            {
                var lowValue = LowValue;
                var highValue = HighValue;
                // The bag value replaces a bound only when it parses as an int; otherwise the
                // configured bound stays.
                if (!string.IsNullOrEmpty(PropertyBagComparisonValue))
                {
                    int tempValue;
                    if (UseHighValueFromPropertyBag)
                    {                        
                       if (Int32.TryParse(GetComparisonValue(context), out tempValue))
						  highValue = tempValue;
                    }
                    else
                    {                        
                        if(Int32.TryParse(GetComparisonValue(context), out tempValue))
							lowValue = tempValue;                        
                    }
                }

				if ((stringValue = value as string) != null)
				{
					// Text that is empty or starts with a letter fails at once; other bad text,
					// such as 5x, throws during conversion and is caught.
					if (string.IsNullOrEmpty (stringValue) || Char.IsLetter (stringValue, 0))
						return false;
				}

                if ((jValue = value as JValue) != null)
                {         
                    value = jValue.Value;
                }
                else if (value is JArray)
                {
                    var jArray = value as JArray;
                    // Only the first element is tested; an empty array throws and is caught as
                    // false.
                    value = jArray.First.ToObject<object>();
                }

                // A null value converts to 0, and fractional numbers are rounded, so a JSON number
                // 4.6 counts as 5 in the range 5 to 10.
                var intValue = Convert.ToInt32(value);

                // Both bounds are inclusive: with 5 and 10, both 5 and 10 are inside, so Outside
                // rejects them.
                var result = intValue >= lowValue && intValue <= highValue;
                return Outside ? !result : result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        public override string ToString()
        {
            // Shows the configured bounds, not a bound replaced from the property bag.
            return string.Format("RangeCondition checking {0} {1} and {2}", (Outside) ? "outside" : "inside", LowValue, HighValue);
        }
    }
}
