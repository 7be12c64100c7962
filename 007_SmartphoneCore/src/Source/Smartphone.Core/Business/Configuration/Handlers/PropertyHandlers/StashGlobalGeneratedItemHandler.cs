/*
 * Evaluates PropertyGenerator against the chosen context source. When it yields a value, the value
 * is stored in the global bucket under GlobalPropertyName.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class StashGlobalGeneratedItemHandler : SharedActionHandler
    {
        public string GlobalPropertyName { get; set; }
        
        public Handlers.MessagingHandlers.Helpers.IPropertyGenerator PropertyGenerator { get; set; }
        
        public bool UseCurrentItem { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // GetSourceForItem resolves ContextSource and UseCurrentItem together into one source.
            var contextSource = context.GetSourceForItem(ContextSource, UseCurrentItem);
            // The cast selects the overload that takes a token and passes no token, so the
            // resolved source supplies the input. A null result stores nothing, and any earlier
            // global value is kept.
            var generatedItem = context.GetValue(PropertyGenerator, (JToken)null, contextSource);
            if(generatedItem != null)
            {
                var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
                
                if(globalBucket != null)
                {
                    globalBucket.AddItem(GlobalPropertyName, generatedItem);
                }
            }
            return Task.FromResult(true);
        }
    }
}
