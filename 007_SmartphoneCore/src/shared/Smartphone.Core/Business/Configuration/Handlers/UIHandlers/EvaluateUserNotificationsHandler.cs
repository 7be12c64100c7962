/*
 * Asks the registered user notification manager to evaluate all notifications, and reports success
 * whether or not a manager is registered, so this step never stops the action chain.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class EvaluateUserNotificationsHandler : SharedActionHandler
    {
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var manager = ServiceRegistry.RequestService<UserNotificationManager>();
            if (manager != null)
            {
                await manager.EvaluateNotifications();
            }

            return true;
        }
    }
}
