/*
 * Runs a list of child handlers that is chosen at run time by a subclass through GetHandlers.
 * ProcessAggregateSwitchOption pairs a condition with the handlers to run when it holds. Handle
 * picks the bag source from ContextSource and UseParentProcessForPropertyBag, passes it to
 * GetHandlers, then calls each returned handler in order.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class ProcessAggregateSwitchOption
    {
        public ICondition Condition { get; set; }

        public List<IProcessActionHandler> Handlers { get; set; }
    }

    public abstract class ProcessAggregationHandler : ProcessActionHandler
    {
        public bool UseParentProcessForPropertyBag { get; set; }

        public override async Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            var aggregationSource = context.GetSourceForProcess(ContextSource, UseParentProcessForPropertyBag);
            var handlers = GetHandlers(context, aggregationSource);
            // A null list means there is nothing to run, and the result is true.
            if (handlers != null)
            {
                foreach (var handler in handlers)
                {
                    // Tags the child with this handler's InstanceId before it runs, for profiling.
                    handler.SetProfilerRun(InstanceId);
                    if (!await handler.CallHandler(action, context))
                    {
                        // The first child that returns false stops the remaining children and
                        // fails the whole aggregate.
                        return false;
                    }
                }
            }

            return true;
        }

        public abstract IEnumerable<IProcessActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source);
    }
}
