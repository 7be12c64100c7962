using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.Configuration.Tasks;

namespace Smartphone.Core.Framework.ConfigurationProvider
{
    /// <summary>
    /// Configuration delivered as files in the app's storage (by the sandbox agent, or installed locally): nothing is
    /// polled; the custom action <see cref="FluidAgentConfigurationUpdateProvider.UpdateActionName"/> loads the files
    /// again and restarts the application on them. Provisioning sign-in and clearing the configuration are not offered,
    /// since the configuration cannot be downloaded again.
    /// </summary>
    public class FilesystemConfigurationUpdateProvider : IConfigurationUpdateProvider
    {
        public bool CanShowProvisioning
        {
            get { return false; }
        }

        public bool CanClearConfig
        {
            get { return false; }
        }

        public IScheduledTask UpdateTask
        {
            get { return null; }
        }

        public List<IDynamicFormActionHandler> UpdateHandlers
        {
            get
            {
                return new List<IDynamicFormActionHandler>
                {
                    new FilesystemUpdateProvisioningHandler { ActionInfo = new DynamicFormAction(FluidAgentConfigurationUpdateProvider.UpdateActionName) },
                    new ReloadProvisioningHandler { ActionInfo = new DynamicFormAction(FluidAgentConfigurationUpdateProvider.UpdateActionName) }
                };
            }
        }

        public bool HasConfigurationUpdateHandler(List<IDynamicFormActionHandler> handlersToCheck)
        {
            return handlersToCheck != null && handlersToCheck.Any(h => h is FilesystemUpdateProvisioningHandler);
        }

        public void SetPoll(int? period)
        {
            // the files arrive out of band: there is no task to poll with
        }
    }
}
