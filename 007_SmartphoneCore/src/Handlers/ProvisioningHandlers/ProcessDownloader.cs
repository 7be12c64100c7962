/*
 * Polls the provisioning server for process updates to one application and applies them locally.
 * It fetches the application and checks for process data. It then either saves and caches the new
 * processes, skips a deletion during initial sync, or deletes the local copy. Every path that
 * returns gives true, and any exception from the service calls propagates to the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers
{
    /// <summary>
    /// Manages downloading process configurations.
    /// </summary>
    public class ProcessDownloader : IProcessDownloader
    {
        /// <inheritdoc />
        public async Task<bool> DownloadProcesses(IProcess process, IConfigurationManager cm, int appId, DateTimeOffset lastModified, bool initialSync = false, string appName = null)
        {
            var apm = ServiceRegistry.RequireService<IAppProvisioningManager>();
            var ilh = ServiceRegistry.RequestService<ILoggingHandler>();

            ilh?.LogMessage(LoggingLevel.Information, $"Provisioning: polling for updates to application '{cm?.CurrentApplication?.Name}' ({appId})...", null);

            // The format string gets appId as {0} and lastModified as {1}. The date is formatted
            // with the current culture's default DateTimeOffset format.
            var req = new RestRequest(string.Format(apm.ProcessProvisioningUrl, appId, lastModified), HttpMethod.Get, Framework.RestClient.RestClient.MediaType(MimeType.Json));

            var app = await apm.GetProcesses(req);

            // A null response and an application without processes are treated alike as "no
            // updates" and both return true. A failed fetch therefore looks the same as an
            // unchanged application.
            if (app == null || !app.HasProcessData)
            {
                ilh?.LogMessage(LoggingLevel.Information, "Provisioning: no new updates", null);
                return true;
            }

            if (!app.IsDeleted)
            {
                ilh?.LogMessage(LoggingLevel.Information, $"Provisioning: application {appName} ({appId}) updated", null);

                // The system message is only raised when the caller passes a name, and it is built
                // on a fresh EvaluationContext for the given process.
                if (appName != null)
                {
                    await SystemMessageHelper.CreateSystemMessage(EvaluationContext.Create(process), appName, app.Name, "Application Updated");
                }

                var db = ServiceRegistry.RequestService<IConfigurationDatabase>();

                // The customer name comes from the configuration manager's current application and
                // not from the response.
                var dataApp = apm.MapApplication(app, cm?.CurrentApplication?.CustomerName);

                db.SaveApp(dataApp);

                // The processes saved with the mapped application are read back as a JSON list of
                // ConfigFile. Each entry is then cached under appId.
                var cf = dataApp.Processes.DeserializeJsonString<List<ConfigFile>>();

                foreach (var f in cf)
                {
                    cm.CacheForm(appId, f);
                }
                
                cm.UpdateAppVersion(appId);

                // The server's LastModified is stored rather than the lastModified argument, so
                // the next poll asks only for changes after this response.
                cm.SetLastModified(app.LastModified);
            }
            else if (initialSync)
            {
                // do nothing
            }
            else
            {
                // Reached only when the server marks the application deleted outside initial sync.
                ilh?.LogMessage(LoggingLevel.Information, $"Provisioning: application {appName} ({appId}) deleted", null);

                if (appName != null)
                {
                    await SystemMessageHelper.CreateSystemMessage(EvaluationContext.Create(process), appName, app.Name, "Application Deleted");
                }
                
                ServiceRegistry.RequestService<IConfigurationDatabase>().DeleteApp(appId);
            }
            
            return true;
        }
    }
}
