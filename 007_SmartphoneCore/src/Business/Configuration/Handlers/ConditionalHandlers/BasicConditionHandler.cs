using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to evaluate a condition and if condition is true then call another handler
    /// </summary>
    public class BasicConditionHandler : DynamicFormActionConditionHandler
    {
        bool _result;
        public ICondition Condition { get; set; }

        public IDynamicFormActionHandler Handler { get; set; }

        /// <summary>
        /// Returns null when the condition is false. _result is only ever set to true here, so
        /// Diagnostics reflects the last time the condition held.
        /// </summary>
        public override IDynamicFormActionHandler GetHandler(EvaluationContext context)
        {
            if (context.Evaluate(Condition))
            {
                _result = true;
                return Handler;
            }
            return null;
        }

        public override string Diagnostics => $"Condition {Condition} evaluated as {_result}";
    }

}
