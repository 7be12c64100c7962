/*
 * Checks the provisioning service for updated processes as a scheduled task, every 30 minutes
 * unless SetPoll changes it. PerformSync passes the configuration manager's LastModified to the
 * process downloader, then compares the manager's LastModified afterwards. If it moved forward, a
 * ProvisioningCurrentApplicationChanged action is sent to the shared view model. While the debug
 * config-sync diagnostics process is on screen, progress is also written into the view model's
 * property bag. Every return gives true, including when a needed service is missing.
 */
using System;
using System.Threading.Tasks;

using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.Settings;

namespace Smartphone.Core.SAL
{
    public class ConfigurationTask : ScheduledTask
    {
        public ConfigurationTask()
        {
            PollingPeriod = new TimeSpan(0, 30, 0); // Set Default 30 Minutes
        }

        /// <summary>
        /// The value is minutes, e.g. 90 gives a period of 1 hour 30 minutes, and null falls back
        /// to 30.
        /// </summary>
        public void SetPoll(int? period)
        {
            PollingPeriod = new TimeSpan(0, period ?? 30, 0);
        }

        public async override Task<bool> PerformSync()
        {
            var onDebugScreen = false;

            var vm = ServiceRegistry.RequestService<Business.DynamicForms.IDynamicFormViewModelShared>();
            // The debug property-bag updates below happen only while this diagnostics process is
            // current.
            onDebugScreen = vm != null && vm.CurrentProcess != null && vm.CurrentProcess.ProcessId == "Default_Debug_Config_Sync_Diagnostics_Process";
            ServiceRegistry.RequestService<Framework.Logging.ILoggingHandler>()?.LogMessage(Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Information, $"Provisioning: Perform sync...");

            var cm = ServiceRegistry.RequireService<IConfigurationManager>();
            var cd = ServiceRegistry.RequireService<IConfigurationDatabase>();
            var storage = ServiceRegistry.RequestService<IStorageProvider>();

            // A missing service or no current application ends the sync quietly.
            if (cm == null || cm.CurrentApplication == null || cd == null || storage == null)
                return true;

            var client = ServiceRegistry.RequireService<IRestClientFactory>().Create(AppSettings.ProvisioningUrl);

            // Read before downloading so the value after the download can be compared against it.
            var lastModified = cm.LastModified;

            if(onDebugScreen)
            {
                vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_Timestamp", System.DateTime.Now.ToString());
                vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_Status", "Checking for processes");
                vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_LastModified", lastModified);
            }

            var pd = ServiceRegistry.RequestInstance<Business.Configuration.Handlers.ProvisioningHandlers.IProcessDownloader>();
            if (pd == null)
                return true;

            // With no previous LastModified, the download starts from DateTimeOffset.MinValue.
            await pd.DownloadProcesses(vm?.CurrentProcess, cm, cm.CurrentApplication.Id, lastModified.HasValue ? lastModified.Value : DateTimeOffset.MinValue, false);

            if(cm.LastModified is var lastModified2)
            {
                // If lastModified was null, the lifted > comparison is false, so a first sync with
                // no earlier value raises no change event.
                if(lastModified2 != null && lastModified2 != DateTimeOffset.MinValue && lastModified2 > lastModified)
                {
                    // New config ready process activity
                    if (onDebugScreen)
                    {
                        vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_Timestamp", System.DateTime.Now.ToString());
                        vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_Status", $"Application {cm.CurrentApplication.Id} updated!");
                        vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_LastModified", lastModified2);
                    }

                    ServiceRegistry.RequestService<Business.DynamicForms.IDynamicFormViewModelShared>()?.ProcessEvent(new DynamicFormAction(ActionType.ProvisioningCurrentApplicationChanged) { Identifier = "CONFIG_UPDATE_ID" });
                    return true;
                }
            }

            if (onDebugScreen)
            {
                vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_Timestamp", System.DateTime.Now.ToString());
                vm.PropertyBag.UpdateBag("Default_Debug_Config_Sync_Status", "No new processes found");
            }
            return true;
        }

        /// <summary>
        /// The task runs without authentication but only while inside an application; the setters
        /// ignore assigned values.
        /// </summary>
        public override bool RequiresAuthentication { get => false; set { } }
        public override bool RequiresInApplication { get => true; set { } }
        public override bool RequiresInAppAndAuth { get => false; set { } }
    }
}
