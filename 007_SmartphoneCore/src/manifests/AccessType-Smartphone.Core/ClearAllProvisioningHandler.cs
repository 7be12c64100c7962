/*
 * Wipes all stored configuration through the registered configuration manager and completes
 * synchronously, with no awaiting, returning a ProcessCanceled result whose Data is the fixed
 * string Default_Provisioning_Process.
 */
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    public class ClearAllProvisioningHandler : DynamicFormActionHandler
    {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();
            configurationManager.ClearAllConfiguration();
            return Task.FromResult(new HandlerResult(HandlerResults.ProcessCanceled) { Data = "Default_Provisioning_Process" });
        }
    }
}
