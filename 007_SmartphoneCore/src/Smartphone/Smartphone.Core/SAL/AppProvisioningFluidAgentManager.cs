/*
 * Provisioning client for one service: it supplies the base URL and the relative URL templates
 * that AppProvisioningManager fills in, and maps that service's ProvisioningApplication payloads
 * to DataApplication records. Both fetch methods go through the inherited ExecuteRequest, which
 * authenticates first when no token is held.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL.MessagingObjects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.SAL
{
    public class AppProvisioningFluidAgentManager : AppProvisioningManager
    {
        public AppProvisioningFluidAgentManager()
        {
            _provisioningURL = Settings.AppSettings.ProvisioningUrl;
        }

        public override string ProvisioningFriendlyName => "Fluid Agent";
        public override string ClientSecret => "<FLUID_AGENT_CLIENT_SECRET>";
        public override string InitialProvisioningUrl => "applications?expand=configuration";
        /// <summary>
        /// Both lastModified templates format the timestamp as fourteen date-and-time digits, a
        /// dot, seven fractional-second digits and a literal Z; the process template takes the
        /// application id as {0} and the timestamp as {1}.
        /// </summary>
        public override string UpdateProvisioningUrl => "applications?lastModified={0:yyyyMMddHHmmss.fffffff'Z'}&expand=configuration";
        public override string ProcessProvisioningUrl => "applications/{0}?lastModified={1:yyyyMMddHHmmss.fffffff'Z'}&expand=configuration";

        public override DataApplication MapApplication(IProvisioningApplication application, string customerName)
        {
            var app = application as ProvisioningApplication;

            // LastModified is converted to UTC before its DateTime is taken, so stored timestamps
            // share one offset; Processes stays null when the payload has none.
            var dataApp = new DataApplication
            {
                Id = app.Id,
                BaseUrl = app.Settings.BaseUrl,
                Name = app.Name,
                GlobalConfiguration = app.GlobalConfiguration.ToString(),
                Timestamp = app.LastModified.ToUniversalTime().DateTime,
                Description = app.Desc,
                CustomerName = customerName,
                Processes = app.Processes != null ? app.Processes.ToString() : null
            };

            return dataApp;
        }
        public override async Task<List<IProvisioningApplication>> GetApplications(IRestRequest request)
        {
            var response = await ExecuteRequest<List<ProvisioningApplication>>(request);

            var configurations = new List<IProvisioningApplication>();

            // A null response (authentication did not succeed) or null Data gives an empty list
            // rather than an exception.
            if ((response?.Data) != null)
            {
                configurations.AddRange(response.Data);
            }

            return configurations;
        }

        public override async Task<IProvisioningApplication> GetProcesses(IRestRequest request)
        {
            var response = await ExecuteRequest<ProvisioningApplication>(request);

            return (response?.Data);
        }
    }
}
