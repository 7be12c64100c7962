/*
 * Sets a property whose name and value both come from property generators. Each generator is
 * evaluated against either the configured source or the current item, chosen by its own flag. The
 * value goes onto the current item, into a JSON object found in a bag, or into the update source,
 * tried in that order.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class SetDynamicPropertyHandler : SharedActionHandler
    {
        public IPropertyGenerator PropertyNameGenerator { get; set; }
        public IPropertyGenerator PropertyOperation { get; set; }
        public string ObjectPropertyName { get; set; }
        public bool SetOnCurrentItem { get; set; }
        // Use the context source for value generation instead of the property bag source.
        public bool UseCurrentItemAsSource { get; set; }
        public bool UseCurrentItemAsSourceForName { get; set; }

        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // The value is generated before the name is checked, so its generator runs even when
            // the name turns out to be null.
            EvaluationContextSource source = context.GetSourceForItem(ContextSource, UseCurrentItemAsSource);
            object val = context.GetValue(PropertyOperation, source: source);
            EvaluationContextSource nameSource = context.GetSourceForItem(ContextSource, UseCurrentItemAsSourceForName);
            object nameval = context.GetValue(PropertyNameGenerator, source: nameSource);
            // A null name, or a null value below, leaves everything unchanged.
            if (nameval == null)
                return Task.FromResult(true);
            string propertyName = nameval.ToString();
            if (val != null)
            {
                if (SetOnCurrentItem)
                {
                    context.UpdateBag(EvaluationContextSource.CurrentToken, propertyName, val, false, false);
                }
                else if (!string.IsNullOrEmpty(ObjectPropertyName))
                {
                    // The target object is looked up with ContextSource, falling back to the
                    // parent property bag, and the value is converted to a JToken. If the property
                    // is not a JObject, nothing is written.
                    if (context.GetProperty(ObjectPropertyName, ContextSource ?? EvaluationContextSource.ParentPropertyBag) is JObject jo)
                        jo[propertyName] = JToken.FromObject(val);
                }
                else
                {
                    context.UpdateBag(UpdateSource, propertyName, val, false, false);
                }
            }
            return Task.FromResult(true);
        }
    }
}
