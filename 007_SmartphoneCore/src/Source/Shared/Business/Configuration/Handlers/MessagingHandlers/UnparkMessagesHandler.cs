/*
 * Asks the CommsQueueManager, if one is registered, to release its parked messages, then reports
 * success. What unparking does to the queue is left entirely to the manager.
 */
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class UnparkMessagesHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var commsMgr = ServiceRegistry.RequestService<CommsQueueManager>();
            commsMgr?.UnparkMessages();

            return Task.FromResult(true);
        }
    }
}
