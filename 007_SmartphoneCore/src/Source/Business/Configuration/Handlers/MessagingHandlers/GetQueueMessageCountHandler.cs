/*
 * Stores the server API's count of queued messages in the context bag under PropertyName. If no
 * IServerApi is registered, the bag is left unchanged. The handler returns Continue either way.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class GetQueueMessageCountHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var platformService = ServiceRegistry.RequestService<IServerApi>();
            if (platformService != null)
            {
                // The count is read once, when the action runs, so the bag holds a snapshot.
                int count = platformService.QueuedMessageCount();
                context.UpdateBag(UpdateSource, PropertyName, count);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
