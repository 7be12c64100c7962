using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// Action handler that can clear all user notifications (if present) in the manager.
    /// </summary>
    public class ClearUserNotificationsHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Handles the ClearUserNotifications action type from a dynamic form event.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="context">The evaluation context.</param>
        /// <returns>Always continues.</returns>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            UserNotificationManager manager = ServiceRegistry.RequestService<UserNotificationManager>();
            // When no manager is registered this is a no-op, and the chain still continues.
            manager?.ClearAllNotifications();
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
