/*
 * Property generator that returns the named item from the global bucket. It falls back to
 * DefaultValue only when no bucket service is registered.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class GlobalPropertyGenerator : PropertyGenerator
    {
        public string PropertyName { get; set; }
        public object DefaultValue { get; set; }
        
        public override object GetValue(EvaluationContext context)
        {
            var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
            if(globalBucket != null)
            {
                // A missing item returns whatever GetItem gives, not DefaultValue.
                return globalBucket.GetItem(PropertyName);
            }
            return DefaultValue;
        }
    }
}
