/*
 * Logs the user off the server API for the named environment and waits for the logoff to finish
 * before reporting success. Optional custom data is read from the context through
 * CustomDataSelector and passed on as a string.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class DeAuthenticationWaitWebServiceHandler : SharedActionHandler
    {
        public string EnvironmentName { get; set; }
        public BlobPropertySelector CustomDataSelector { get; set; }


        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var platformServices = ServiceRegistry.RequireService<IServerApi>();

            string customData = null;
            // With no selector, null custom data is passed to Logoff.
            if (CustomDataSelector != null)
                customData = CustomDataSelector.GetProperty(context).ToString();

            // Because the call is awaited, any exception from Logoff reaches the caller instead of
            // a success result.
            await platformServices.Logoff(EnvironmentName, customData);

            return true;
        }
    }
}
