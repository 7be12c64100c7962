/*
 * Removes the single property PropertyName from the JSON object stored in ObjectPropertyName. The
 * object is looked up in the source chosen by GetSourceForItem.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class RemoveObjectPropertyHandler : SharedActionHandler
    {
        public string PropertyName { get; set; }
        public string ObjectPropertyName { get; set; }
        public bool UseCurrentItemAsSource { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if(!string.IsNullOrEmpty(ObjectPropertyName))
            {
                // Here the current-item flag only chooses the source; the object is still looked
                // up by ObjectPropertyName.
                var source = context.GetSourceForItem(ContextSource, UseCurrentItemAsSource);
                var obj = context.GetProperty(ObjectPropertyName, source) as JObject;
                if(obj != null)
                {
                    // For an absent name, Remove just returns false.
                    obj.Remove(PropertyName);
                }
            }
            return Task.FromResult(true);
        }
    }
}
