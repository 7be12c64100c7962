using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Framework.ConfigurationProvider
{
    /// <summary>
    /// Configuration provisioned from the Fluid Agent server: the application polls the server for updates, and a page
    /// can force an update with the custom action <see cref="UpdateActionName"/>. The user may sign in to provisioning
    /// again and clear the configuration, since it can be downloaded again.
    /// </summary>
    public class FluidAgentConfigurationUpdateProvider : IConfigurationUpdateProvider
    {
        /// <summary>
        /// The custom action that makes a page update the configuration now.
        /// </summary>
        public const string UpdateActionName = "UpdateConfiguration";

        private readonly ConfigurationTask _updateTask = new ConfigurationTask();

        public bool CanShowProvisioning
        {
            get { return true; }
        }

        public bool CanClearConfig
        {
            get { return true; }
        }

        public IScheduledTask UpdateTask
        {
            get { return _updateTask; }
        }

        public List<IDynamicFormActionHandler> UpdateHandlers
        {
            get
            {
                return new List<IDynamicFormActionHandler>
                {
                    new UpdateProvisioningHandler { ActionInfo = new DynamicFormAction(UpdateActionName) }
                };
            }
        }

        public bool HasConfigurationUpdateHandler(List<IDynamicFormActionHandler> handlersToCheck)
        {
            return handlersToCheck != null && handlersToCheck.Any(h => h is UpdateProvisioningHandler);
        }

        public void SetPoll(int? period)
        {
            _updateTask.SetPoll(period);
        }
    }
}
