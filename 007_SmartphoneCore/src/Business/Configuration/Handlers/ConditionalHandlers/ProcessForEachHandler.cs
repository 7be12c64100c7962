/*
 * Process-level loop that runs a list of handlers for each element of a JSON array taken from the
 * context. It returns false as soon as one handler's result is not Continue, and true otherwise.
 * The array can be sourced from the parent process. Each element can be written to a bag through
 * UpdateSource, and it is the context's current item while its handlers run.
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
    /// A handler to loop through a collection and call another set of handlers
    /// </summary>
    public class ProcessForEachHandler : ProcessActionHandler
    {
        public string CollectionName { get; set; }
        public List<IDynamicFormActionHandler> Handlers { get; set; }

        public bool SourceCollectionFromParentProcess { get; set; }

        public EvaluationContextSource? ContextSource { get; set; }

        public EvaluationContextSource? UpdateSource { get; set; }

        public string PropertyBagValue { get; set; }

        public override async Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {

            // GetSourceForProcess picks the source from ContextSource and the parent-process flag.
            // A missing or non-array property leaves the collection null, and the method returns
            // true.
            var collectionSource = context.GetSourceForProcess(ContextSource, SourceCollectionFromParentProcess);
            var collection = context.GetProperty(CollectionName, collectionSource) as JArray;
            if (collection != null)
            {
                // Iterates over a ToArray snapshot, so handlers that change the array do not
                // affect which items are visited.
                foreach (var item in collection.ToArray())
                {
                    if (!string.IsNullOrEmpty(PropertyBagValue))
                    {
                        context.UpdateBag(UpdateSource, PropertyBagValue, item);
                    }

                    using (context.WithCurrentItem(item))
                    {
                        foreach (var handler in Handlers)
                        {
                            // The children are tied to this handler's InstanceId as their profiler
                            // run.
                            handler.SetProfilerRun(InstanceId);
                            var h = await handler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
                            if (h.Result != HandlerResults.Continue)
                            {
                                // Unlike ForEachHandler, the child's result is reduced to false,
                                // and all remaining items are skipped.
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public override string Diagnostics => $"Evaluating collection {CollectionName} and executing {(Handlers == null ? 0 : Handlers.Count)} handlers";
    }
}
