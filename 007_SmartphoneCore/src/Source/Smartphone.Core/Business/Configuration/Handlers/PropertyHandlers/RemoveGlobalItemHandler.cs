/*
 * Removes GlobalPropertyName from the global bucket when a bucket service is registered. It
 * reports success in every case.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class RemoveGlobalItemHandler : SharedActionHandler
    {
        public string GlobalPropertyName { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
            
            if(globalBucket != null)
            {
                globalBucket.RemoveItem(GlobalPropertyName);
            }
            
            return Task.FromResult(true);
        }
    }
}
