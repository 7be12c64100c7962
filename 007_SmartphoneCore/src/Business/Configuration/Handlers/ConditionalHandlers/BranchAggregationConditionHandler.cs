using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to evaluate a condition and if condition is true then call all handlers in one list, if not another
    /// </summary>
    public class BranchAggregationConditionHandler : AggregationHandler
    {
        public ICondition Condition { get; set; }

        public List<IDynamicFormActionHandler> TrueHandlers { get; set; }

        public List<IDynamicFormActionHandler> FalseHandlers { get; set; }

        bool _result;

        /// <summary>
        /// Either list may be null. The returned list is chosen only by the condition's result.
        /// </summary>
        public override IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            _result = context.Evaluate(Condition, null, source);
            if (!_result)
            {
                return FalseHandlers;
            }

            return TrueHandlers;
        }

        /// <summary>
        /// Reports only the branch that was taken. For example, a false result with three
        /// FalseHandlers reports "returning 3 handlers".
        /// </summary>
        public override string Diagnostics => $"Condition {Condition} evaluated as {_result} - returning {(_result ? (TrueHandlers == null ? 0 : TrueHandlers.Count) : (FalseHandlers == null ? 0 : FalseHandlers.Count))} handlers";
    }
}
