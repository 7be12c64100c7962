/*
 * Passes when the value is a Stack<object> with no items; null or any other type also counts as
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class StackEmptyCondition : ConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {
            var valStack = value as Stack<object>;
            if (valStack == null)
                return true;
            
            return !valStack.Any();
        }
    }
}
