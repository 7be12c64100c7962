/*
 * Supplies the initial-sync form of the download handler. It builds a JSON GET for the
 * provisioning manager's initial URL. Because IsInitialSync is true, the base Handle clears system
 * messages and the token first, and it halts on an empty result unless ContinueOnError is set.
 */
using System.Net.Http;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// <see cref="DynamicFormActionHandler"/> that downloads application configurations for initial sync.
    /// </summary>
    public class LoadInitialProvisioningHandler : DownloadProvisioningHandler
    {
        /// <inheritdoc />
        public override RestRequest GetApplicationRequest()
        {
            // The manager is looked up on each call rather than cached, so the URL comes from
            // whichever manager is registered at that moment.
            var apm = ServiceRegistry.RequireService<IAppProvisioningManager>();

            return new RestRequest(apm.InitialProvisioningUrl, HttpMethod.Get,
                Framework.RestClient.RestClient.MediaType(MimeType.Json));
        }

        /// <inheritdoc />
        public override bool IsInitialSync => true;
    }
}
