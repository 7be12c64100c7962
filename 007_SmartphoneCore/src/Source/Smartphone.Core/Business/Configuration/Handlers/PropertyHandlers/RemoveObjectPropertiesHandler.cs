/*
 * Removes a list of property names from a JSON object. The object is either the current item or
 * the object held in the ObjectPropertyName property.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class RemoveObjectPropertiesHandler : SharedActionHandler
    {
        public List<string> RemoveProperties { get; set; }
        public string ObjectPropertyName { get; set; }
        public bool UseCurrentItemAsSource { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // ObjectPropertyName must be non-empty even when UseCurrentItemAsSource is true,
            // although that branch never reads it.
            if(!string.IsNullOrEmpty(ObjectPropertyName))
            {
                JObject obj = null;
                if(UseCurrentItemAsSource)
                {
                    // ContextSource, when set, replaces the default source in both branches.
                    obj = context.GetItem(ContextSource ?? EvaluationContextSource.CurrentToken) as JObject;
                }
                else
                {
                    obj = context.GetProperty(ObjectPropertyName, ContextSource ?? EvaluationContextSource.PropertyBag) as JObject;
                }
                if(obj != null && RemoveProperties != null)
                {
                    foreach(var prop in RemoveProperties)
                    {
                        // JObject.Remove returns false for a name that is absent, so missing
                        // properties are simply skipped.
                        obj.Remove(prop);
                    }
                }
            }
            return Task.FromResult(true);
        }
    }
}
