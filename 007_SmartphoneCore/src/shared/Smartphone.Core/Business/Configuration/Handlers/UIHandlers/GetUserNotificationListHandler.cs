/*
 * Copies the user notification manager's current notification list into the configured list
 * property. Nothing is written when there is no manager or the list is null, and the chain always
 * continues.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GetUserNotificationListHandler : DynamicFormActionHandler
    {
        public string ListProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            UserNotificationManager manager = ServiceRegistry.RequestService<UserNotificationManager>();
            if (manager != null)
            {
                var notificationArray = manager.GetNotificationList();
                if (notificationArray != null)
                {
                    context.UpdateBag(UpdateSource, ListProperty, notificationArray);
                }
            }

            return Task.FromResult(new HandlerResult());
        }
    }
}
