/*
 * Cancels the running application by reusing two other handlers to mark the user out of the
 * application and to deauthenticate, then drops any registered IGlobalTaskHelper, restarts
 * configuration and reports the new process config id in a ProcessCanceled result.
 */
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    public class CancelApplicationHandler : DynamicFormActionHandler
    {
        public bool ResetToFluidAgentLogin { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            //manually make sure we are marked out of the application
            var outAppHandler = new SetInApplicationStateHandler { UserIsInApplication = false };
            // Both helper handlers get a synthetic NavigateNext action and their results are
            // ignored; the in-application flag is cleared before deauthentication runs.
            await outAppHandler.Handle(new DynamicFormAction(ActionType.NavigateNext), context);

            var deAuthHandler = new DeAuthenticationWebServiceHandler();
            await deAuthHandler.Handle(new DynamicFormAction(ActionType.NavigateNext), context);

            if (ServiceRegistry.RequestService<IGlobalTaskHelper>() != null)
            {
                ServiceRegistry.RemoveService<IGlobalTaskHelper>();
            }

            var configManager = ServiceRegistry.RequireService<IConfigurationManager>();
            // StartApplication receives the ResetToFluidAgentLogin flag, and the ProcessConfigId
            // it returns becomes the result's Data.
            var processConfig = configManager.StartApplication(ResetToFluidAgentLogin);

            return new HandlerResult(HandlerResults.ProcessCanceled) { Data = processConfig.ProcessConfigId };
        }
    }
}
