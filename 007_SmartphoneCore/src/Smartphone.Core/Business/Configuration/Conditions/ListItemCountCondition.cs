/*
 * Tests whether a JSON array holds at least Count items, or more than Count when
 * DoNotAllowEquality is set, optionally counting only items that satisfy Condition.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    
    public class ListItemCountCondition : ConditionBase
    {
        public bool DoNotAllowEquality { get; set; }
        public int Count { get; set; }
        public ICondition Condition { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            var list = value as JArray;
            if (list != null)
            {
                // Each item is passed as the value for Condition; without Condition every item
                // counts. Example: 3 counted items with Count 3 pass unless DoNotAllowEquality is
                // set.
                int count = Condition != null ? list.Count(c => context.Evaluate(Condition, c)) : list.Count;

                return DoNotAllowEquality ? count > Count : count >= Count;
            }

            // Non-array values, including null, fail.
            return false;
        }

    }
    
}
