/*
 * Provisioning contract. It fetches a list of IProvisioningApplication, or a single one, from an
 * IRestRequest; maps one to a DataApplication for a customer name; and performs upgrades. It also
 * exposes read-only URLs for initial, update and process provisioning, a friendly name, a client
 * secret and a compression flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Framework.RestClient;

namespace Smartphone.Core.SAL
{
    public interface IAppProvisioningManager
    {
        Task<List<IProvisioningApplication>> GetApplications(IRestRequest request);
        Task<IProvisioningApplication> GetProcesses(IRestRequest request);
        void ClearToken();
        string ProvisioningFriendlyName { get; }
        string ClientSecret { get; }
        string InitialProvisioningUrl { get; }
        string UpdateProvisioningUrl { get; }
        string ProcessProvisioningUrl { get; }

        bool UseCompressionOnRequests { get; }

        DataApplication MapApplication(IProvisioningApplication application, string customerName);

        void PerformUpgrade(IProvisioningApplication application);
    }
}
