/*
 * Reads one named item from the global bucket and writes it to PropertyName in the evaluation
 * context. The current token is the target when SetOnCurrentItem is set. Nothing happens if no
 * bucket is registered, and the method always returns true.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class GetGlobalItemHandler : SharedActionHandler
    {
        public string GlobalPropertyName { get; set; }
        public string PropertyName { get; set; }
        
        public bool SetOnCurrentItem { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
            if(globalBucket != null)
            {
                var propValue = globalBucket.GetItem(GlobalPropertyName);
                // default(EvaluationContextSource) is the enum's zero value. The result of GetItem
                // is written as it is, including null.
                context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : default(EvaluationContextSource), PropertyName, propValue);
            }            
            return Task.FromResult(true);
        }
    }
}
