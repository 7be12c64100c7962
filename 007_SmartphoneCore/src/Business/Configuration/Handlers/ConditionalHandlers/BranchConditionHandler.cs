/*
 * Picks the true or false handler by evaluating one condition in the evaluation context, and
 * stores the outcome so Diagnostics can report it afterwards.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to evaluate a condition and if condition is true then call another handler
    /// </summary>
    public class BranchConditionHandler : DynamicFormActionConditionHandler
    {
        public ICondition Condition { get; set; }

        public IDynamicFormActionHandler TrueHandler { get; set; }

        public IDynamicFormActionHandler FalseHandler { get; set; }
        bool _result;

        public override IDynamicFormActionHandler GetHandler(EvaluationContext context)
        {
            _result = context.Evaluate(Condition);
            return _result ? TrueHandler : FalseHandler;
        }

        /// <summary>
        /// Counts 1 only when the chosen handler is set; before GetHandler runs, _result is false,
        /// so the false branch is described.
        /// </summary>
        public override string Diagnostics => $"Condition {Condition} evaluated as {_result} - returning {(_result ? (TrueHandler == null ? 0 : 1) : (FalseHandler == null ? 0 : 1))} handlers";
    }

}
