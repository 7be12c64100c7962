/*
 * Contract for configuration updates. It exposes flags for showing provisioning and clearing
 * config, the update handler list and the scheduled update task, plus a check against a handler
 * list and a poll setting.
 */
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Tasks;
using System.Collections.Generic;

namespace Smartphone.Core.Framework.ConfigurationProvider
{
    public interface IConfigurationUpdateProvider
    {
        bool CanShowProvisioning { get; }

        List<IDynamicFormActionHandler> UpdateHandlers { get; }

        bool CanClearConfig { get; }

        IScheduledTask UpdateTask { get; }

        bool HasConfigurationUpdateHandler(List<IDynamicFormActionHandler> handlersToCheck);
        /// <summary>
        /// period is nullable, so null is a valid argument.
        /// </summary>
        void SetPoll(int? period);
    }
}
