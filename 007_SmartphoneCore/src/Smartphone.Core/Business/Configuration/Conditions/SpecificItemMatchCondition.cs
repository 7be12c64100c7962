using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	/// <summary>
	/// A condition that checks a list for an item matching one condition, and match that item against a second condition
    /// </summary>
    public class SpecificItemMatchCondition : ConditionBase
    {
        public ICondition FindItemCondition { get; set; }
        public ICondition ItemMatchCondition { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            var array = value as JArray;
            if (array == null)
                return false;

            if (FindItemCondition == null || ItemMatchCondition == null)
                return false;

            // The same item must satisfy both conditions. FindItemCondition runs first and
            // short-circuits, and if either condition is unset the result is false.
            return array.Any(item => context.Evaluate(FindItemCondition, item) && context.Evaluate(ItemMatchCondition, item));
        }
    }
}
