using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// <see cref="DynamicFormActionHandler"/> that responds to an out-of-band sync by sandbox agent.
    /// </summary>
    public class FilesystemUpdateProvisioningHandler : DynamicFormActionHandler
    {
        /// <inheritdoc />
        /// <remarks>
        /// Handles an automated sync request that has downloaded new configurations from the sandbox agent, by executing those configurations.
        /// </remarks>
        /// <exception cref="T:Smartphone.Core.Framework.RestClient.Exceptions.RestClientException">Configuration could not be fetched from server.</exception>
        /// <exception cref="T:System.Net.Http.HttpRequestException">Failure occurred during configuration fetch.</exception>
        /// <exception cref="T:System.InvalidOperationException"><see cref="T:Smartphone.Core.DAL.IFilesystemConfigurationProvider"/> was not configured properly.</exception>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // The provider is optional. When it is not registered nothing is loaded and the
            // handler still returns Continue. Exceptions from LoadConfiguration propagate to the
            // caller.
            var cp = ServiceRegistry.RequestService<IFilesystemConfigurationProvider>();
            cp?.LoadConfiguration();

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
