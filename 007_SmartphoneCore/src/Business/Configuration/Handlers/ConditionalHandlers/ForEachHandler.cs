/*
 * Runs a list of handlers once for each element of a JSON array read from the context. It stops at
 * the first handler whose result is not Continue and passes that result straight up. Each element
 * can also be written to the current process's property bag under PropertyBagValue, and it is the
 * context's current item while its handlers run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to loop through a collection and call another list of handlers
    /// </summary>
    public class ForEachHandler : DynamicFormActionHandler
    {
        public string CollectionName { get; set; }
        public List<IDynamicFormActionHandler> Handlers { get; set; }
        public string PropertyBagValue { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Reads form property values unless ContextSource is set; a missing property or a
            // non-array value skips the loop and returns Continue.
            if (context.GetProperty(CollectionName, ContextSource ?? EvaluationContextSource.FormPropertyValues) is JArray array)
            {
                // Iterates over a ToArray snapshot, so handlers that change the array do not
                // disturb the loop.
                foreach (var obj in array.ToArray())
                {
                    if (!string.IsNullOrEmpty(PropertyBagValue))
                    {
                        context.CurrentProcess.PropertyBag.UpdateBag(PropertyBagValue, obj, PropertyBag.PropertyBagUpdateType.Default);
                    }

                    using (context.WithCurrentItem(obj))
                    {
                        foreach (var handler in Handlers)
                        {
                            // Each child handler is given this handler's profiler run before it is
                            // called with a fresh Custom action.
                            handler.SetProfilerRun(ProfilerRun);
                            var htResult = await handler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
                            if (htResult.Result != HandlerResults.Continue)
                            {
                                return htResult;
                            }
                        }
                    }
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }

        public override string Diagnostics => $"Evaluating collection {CollectionName} and executing {(Handlers == null ? 0 : Handlers.Count)} handlers";
    }
}
