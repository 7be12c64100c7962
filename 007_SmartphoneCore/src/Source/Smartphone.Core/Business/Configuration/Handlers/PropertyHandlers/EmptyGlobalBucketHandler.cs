/*
 * Clears the registered GlobalBucket service when one is registered and does nothing otherwise. It
 * always reports success, so the action chain carries on.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class EmptyGlobalBucketHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
            if(globalBucket != null)
            {
                globalBucket.Empty();
            }
            return Task.FromResult(true);
        }
    }
}
