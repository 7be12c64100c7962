/*
 * Two shared handlers create or delete the notification registration through the server API and
 * await the call. When no IServerApi is registered, each does nothing. Each reports success
 * regardless, so a failed call shows up only as an exception from the awaited task.
 */
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class CreateNotificationRegistrationHandler : SharedActionHandler
    {
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var platformServices = ServiceRegistry.RequestService<IServerApi>();
            if (platformServices != null)
                await platformServices.CreateNotificationsRegistration();
            return true;
        }
    }

    public class DeleteNotificationRegistrationHandler : SharedActionHandler
    {
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var platformServices = ServiceRegistry.RequestService<IServerApi>();
            if (platformServices != null)
                await platformServices.DeleteNotificationsRegistration();
            return true;
        }
    }
}
