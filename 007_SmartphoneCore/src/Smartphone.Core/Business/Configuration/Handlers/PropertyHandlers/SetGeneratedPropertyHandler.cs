/*
 * Sets a fixed-name property to a value produced by a property generator, evaluated against either
 * the configured source or the current item. The value goes onto the current item, into a JSON
 * object in a bag, or into the update source, tried in that order.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class SetGeneratedPropertyHandler : SharedActionHandler
    {
        public string PropertyName { get; set; }
        public IPropertyGenerator PropertyOperation { get; set; }
        public string ObjectPropertyName { get; set; }
        public bool SetOnCurrentItem { get; set; }
        // Use the context source for value generation instead of the property bag source.
        public bool UseCurrentItemAsSource { get; set; }

        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            EvaluationContextSource source = context.GetSourceForItem(ContextSource, UseCurrentItemAsSource);
            object val = context.GetValue(PropertyOperation, source: source);
            // A null generated value writes nothing, so an existing property keeps its old value.
            if (val != null)
            {
                if (SetOnCurrentItem)
                {
                    context.UpdateBag(EvaluationContextSource.CurrentToken, PropertyName, val, false, false);
                }
                else if (!string.IsNullOrEmpty(ObjectPropertyName))
                {
                    // The object is looked up with ContextSource, falling back to the parent
                    // property bag; a missing or non-object target is skipped, and the value is
                    // converted with JToken.FromObject before it is assigned.
                    if (context.GetProperty(ObjectPropertyName, ContextSource ?? EvaluationContextSource.ParentPropertyBag) is JObject jo)
                        jo[PropertyName] = JToken.FromObject(val);
                }
                else
                {
                    context.UpdateBag(UpdateSource, PropertyName, val, false, false);
                }
            }
            return Task.FromResult(true);
        }
    }
}
