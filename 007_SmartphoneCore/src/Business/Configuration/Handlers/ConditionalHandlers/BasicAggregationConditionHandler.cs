using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to evaluate a condition and if condition is true then call all handlers in a list
    /// </summary>
    public class BasicAggregationConditionHandler : AggregationHandler
    {
        public ICondition Condition;
        public List<IDynamicFormActionHandler> Handlers { get; set; }

        bool _result;

        /// <summary>
        /// Returns null rather than an empty list when the condition is false, so callers must
        /// accept null.
        /// </summary>
        public override IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            _result = context.Evaluate(Condition, null, source);
            if (!_result)
            {
                return null;
            }
            
            return Handlers;
        }

        /// <summary>
        /// Reports the result of the last GetHandlers call. Before the first call it shows false
        /// and zero handlers.
        /// </summary>
        public override string Diagnostics => $"Condition {Condition} evaluated as {_result} - returning {(_result ? (Handlers == null ? 0 : Handlers.Count) : 0)} handlers";
    }
}
