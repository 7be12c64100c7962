/*
 * Swaps the registered IAppProvisioningManager. UseLatest set to true registers a new
 * AppProvisioningMCSManager, and false registers a new AppProvisioningFluidAgentManager. Code that
 * resolves the manager afterwards, such as the download handlers and ProcessDownloader, gets the
 * new one. Both branches return Continue.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// Handler to switch provisioning manager IAppProvisioningManager
    /// </summary>
    public class SwitchProvisioningAppManagerHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Property that controls behaviour of this handler.
        /// </summary>
        public bool UseLatest { get; set; }

        /// <inheritdoc />
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (UseLatest)
            {
               // A fresh instance is registered on every call instead of reusing one.
               ServiceRegistry.RegisterService<IAppProvisioningManager>(new AppProvisioningMCSManager());

                return Task.FromResult(new HandlerResult(HandlerResults.Continue));
            }
            else
            {
                ServiceRegistry.RegisterService<IAppProvisioningManager>(new AppProvisioningFluidAgentManager());
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
