/*
 * Removes entries from a JSON array held in a property bag and writes the array back. With no
 * condition set, every entry is removed; otherwise only the entries the condition accepts are
 * removed, each one evaluated as the current item. A missing or non-array property leaves
 * everything untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class ClearObjectsFromCollectionHandler : SharedActionHandler
    {
        public string CollectionName { get; set; }
        public ICondition Condition { get; set; }
        public bool SourceCollectionFromChildProcess { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var src = context.GetSourceForProcess(ContextSource, !SourceCollectionFromChildProcess);
                    
            if ((context.GetProperty(CollectionName, src, false) is JArray arr))
            {
                // The entries are copied first so they can be removed from the array without
                // changing the collection being walked. For example, [a,b,c] with a condition
                // matching b ends as [a,c].
                List<JToken> items = arr.ToList();
                if (Condition != null)
                {
                    items = items.Where(entry => context.Evaluate(Condition, entry)).ToList();
                }
                foreach (var entry in items)
                    arr.Remove(entry);
                context.UpdateBag(UpdateSource, CollectionName, arr, false, true);
            }
            return Task.FromResult(true);
        }
    }
}
