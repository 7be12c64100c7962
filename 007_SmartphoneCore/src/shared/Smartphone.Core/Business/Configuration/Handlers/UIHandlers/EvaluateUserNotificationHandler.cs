/*
 * Asks the user notification manager to evaluate one notification. The name comes from a context
 * property when one is configured, and otherwise from the fixed NotificationName.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class EvaluateUserNotificationHandler : SharedActionHandler
    {
        public string NotificationName { get; set; }

        public string NotificationNameProperty { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var manager = ServiceRegistry.RequestService<UserNotificationManager>();
            if (manager != null)
            {
                var notificationName = NotificationName;

                // A property that resolves to null leaves the fixed name in place; any other value
                // replaces it through ToString, e.g. a bag value of 7 gives the name "7".
                if (!string.IsNullOrEmpty(NotificationNameProperty))
                {
                    var tempName = context.GetProperty(NotificationNameProperty, ContextSource, false);
                    if (tempName != null)
                    {
                        notificationName = tempName.ToString();
                    }
                }

                await manager.EvaluateNotification(notificationName);
            }

            // Reports success even when no manager is registered.
            return true;
        }
    }
}
