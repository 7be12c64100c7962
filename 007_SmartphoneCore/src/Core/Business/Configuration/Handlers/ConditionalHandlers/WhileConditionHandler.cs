/*
 * Runs its handlers in order, again and again, for as long as Condition holds, and stops early on
 * the first result other than Continue.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public class WhileConditionHandler : DynamicFormActionHandler
    {
        public ICondition Condition { get; set; }

        public List<IDynamicFormActionHandler> Handlers { get; set; }

        public bool UseCurrentItem { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // The condition is checked before each pass, against the current item when
            // UseCurrentItem is set and against the root otherwise; only a false result or a
            // non-Continue handler result ends the loop.
            while (context.Evaluate(Condition, source: (UseCurrentItem) ? EvaluationContextSource.Current : EvaluationContextSource.Root))
            {
                foreach (var subHandler in Handlers)
                {
                    subHandler.SetProfilerRun(ProfilerRun);
                    // Each handler gets this profiler run and a fresh Custom action that shares
                    // the same context.
                    var result = await subHandler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
                    if (result.Result != HandlerResults.Continue)
                        return result;
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
