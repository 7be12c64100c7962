/*
 * Runs child action handlers chosen by a subclass and stops at the first one that does not say
 * Continue. The evaluation context source is settled first and passed to GetHandlers. Each child
 * gets this handler's profiler run before it is called, so all of them report into the same run.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public abstract class AggregationHandler : DynamicFormActionHandler
    {
        public abstract IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source);

        public bool KeepCurrentItem { get; set; }

        public bool IgnoreActionData { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // An explicit ContextSource wins here; without one, KeepCurrentItem picks SubItem and
            // otherwise Item is used.
            EvaluationContextSource source = ContextSource ?? (KeepCurrentItem ? EvaluationContextSource.SubItem : EvaluationContextSource.Item);
            // Token action data overrides any source chosen above, including an explicit
            // ContextSource, unless IgnoreActionData is set.
            if (!IgnoreActionData && action.Data is JToken)
            {
                source = EvaluationContextSource.ActionData;
            }

            var handlers = GetHandlers(context, source);
            if (handlers != null)
            {
                foreach (var h in handlers)
                {
                    h.SetProfilerRun(this.ProfilerRun);
                    var handlerResult = await h.CallHandler(action, context);
                    // Any result other than Continue ends the loop, and the remaining children
                    // never run.
                    if (handlerResult.Result != HandlerResults.Continue)
                    {
                        return handlerResult;
                    }
                }
            }
            // A null or empty handler list, or children that all continue, ends up here.
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
