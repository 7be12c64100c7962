/*
 * Finds the first item of a list whose key property equals a lookup value from the context, and
 * applies the configured property operations to that item in place. Nothing happens when the list
 * is not an array, the lookup value is null or no item matches. The handler reports success in
 * every case.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Json;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Updates an item on a list
    /// </summary>
    /// <seealso cref="Smartphone.Core.Business.Configuration.Actions.SharedActionHandler" />
    public class ListUpdateItemHandler : SharedActionHandler
    {
        public string ListProperty { get; set; }
        public string LookupSourcePropertyName { get; set; }
        public string ListKeyPropertyName { get; set; }

        public List<Tuple<string, IJsonPropertyOperation>> UpdateOperations { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Return if the array is not found in processContext
            if (!(context.GetProperty(ListProperty, ContextSource) is JArray sourceArray)) return Task.FromResult(true);

            var key = context.GetProperty(LookupSourcePropertyName, ContextSource);
            if (key != null)
            {
                // Both sides are compared as strings, so a numeric lookup value of 7 matches an
                // item key of 7 or "7".
                var itemFound = sourceArray.FirstOrDefault(i => i.Value<string>(ListKeyPropertyName) == key.ToString());

                if (itemFound != null)
                {
                    if (UpdateOperations != null)
                    {
                        foreach (var op in UpdateOperations)
                        {
                            var v = op.Item2.GetProperty(itemFound, context);
                            // Values that are null or whose string form is empty are skipped,
                            // which leaves the existing property untouched.
                            if (!string.IsNullOrEmpty(v?.ToString()))
                            {
                                op.Item2.UpdateProperty(itemFound, op.Item1, v);
                            }
                        }

                        // Listeners are notified once after all the operations have run, whether
                        // or not any of them changed a value.
                        context.NotifyPropertyChange(UpdateSource, ListProperty);
                    }
                }
            }

            return Task.FromResult(true);
        }
    }
}
