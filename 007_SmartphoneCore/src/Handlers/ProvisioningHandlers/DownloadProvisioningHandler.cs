using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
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
    /// Base class for <see cref="DynamicFormActionHandler"/>s that download provisioning data.
    /// </summary>
    /// <seealso cref="LoadInitialProvisioningHandler"/>
    public abstract class DownloadProvisioningHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Whether to continue processing the action after an application configuration or process fails to download.
        /// </summary>
        public virtual bool ContinueOnError { get; set; } = false;

        /// <summary>
        /// Creates the <see cref="RestRequest"/> that collects available applications from the server.
        /// </summary>
        public abstract RestRequest GetApplicationRequest();

        /// <summary>
        /// Invoked before downloading application configurations.
        /// </summary>
        /// <param name="context">Context for the <see cref="DynamicFormAction"/>.</param>
        public virtual void BeforeProvisioning(EvaluationContext context)
        {
        }

        /// <summary>
        /// Invoked after downloading application configurations.
        /// </summary>
        /// <param name="context">Context for the <see cref="DynamicFormAction"/>.</param>
        public virtual void AfterProvisioning(EvaluationContext context)
        {
        }

        /// <summary>
        /// Whether this provisioning is occurring during initial setup.
        /// </summary>
        /// <remarks>
        /// If this is the initial sync, it will clear the access token and clear any system messages.
        /// </remarks>
        public virtual bool IsInitialSync => false;

        /// <inheritdoc />
        /// <remarks>
        /// Gets available applications from the server and saves them to the local database.
        /// </remarks>
        /// <exception cref="T:System.Net.Http.HttpRequestException"><see cref="T:System.Net.Http.HttpClient" /> encountered an error while attempting to retrieve configurations.</exception>
        /// <exception cref="T:System.Security.Cryptography.CryptographicException">Failed to retrieve configurations due to error storing/retrieving secure data.</exception>
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            string provisioningName = null;
            IConfigurationManager cm = ServiceRegistry.RequireService<IConfigurationManager>();
            var db = ServiceRegistry.RequireService<IConfigurationDatabase>();
            var ilh = ServiceRegistry.RequestService<ILoggingHandler>();

            // Runs before any status update or network call. AfterProvisioning runs only on the
            // final Continue path, never on an early Halt or Branch return.
            this.BeforeProvisioning(context);

            context.UpdateBag(this.UpdateSource, "Default_Provisioning_Status", "Retrieving application configuration", false, false);
            ilh?.LogMessage(LoggingLevel.Information, "Provisioning: Retrieving application configuration", null);

            var apm = ServiceRegistry.RequireService<IAppProvisioningManager>();
            context.UpdateBag(this.UpdateSource, "Default_Provisioning_Connection", apm.ProvisioningFriendlyName, false, false);

            if (this.IsInitialSync)
            {
                // Only the initial sync seeds the customer name from the property bag. It is read
                // before the token is cleared.
                provisioningName = context.GetProperty("Default_Provisioning_Customer_Name", EvaluationContextSource.PropertyBag)?.ToString();

                // remove any existing system messages
                await SystemMessageHelper.ClearSystemMessages(context);

                // clear existing token
                apm.ClearToken();
            }          

            // On initial sync this request goes out after the token has been cleared.
            var apps = await apm.GetApplications(this.GetApplicationRequest());

            if (apps == null || !apps.Any())
            {
                // A null list means the download failed, and an empty list means nothing is
                // configured. Both set the Download_Failed flag.
                context.UpdateBag(this.UpdateSource, "Default_Provisioning_Status", apps == null ? "Application configuration download failed" : "No applications configured for this customer/user", false, false);
                ilh?.LogMessage(LoggingLevel.Information, "Provisioning: No configurations downloaded", null);
                context.UpdateBag(this.UpdateSource, "Default_Provisioning_Download_Failed", true, false, false);

                // Halts only on an initial sync without ContinueOnError; every other case
                // branches.
                return new HandlerResult(this.IsInitialSync && !this.ContinueOnError ? HandlerResults.Halt : HandlerResults.Branch);
            }

            context.UpdateBag(this.UpdateSource, "Default_Provisioning_Status", "Application configuration downloaded", false, false);
            ilh?.LogMessage(LoggingLevel.Information, "Provisioning: Application configuration(s) downloaded", null);

            context.GetProperty("Default_Provisioning_Customer_Name", ContextSource);

            foreach (var app in apps)
            {
                try
                {
                    // A deleted application removes the local copy and skips upgrade, mapping and
                    // save.
                    if (app.IsDeleted)
                    {
                        await SystemMessageHelper.CreateSystemMessage(context, app.Name, string.Empty, "Configuration Deleted");
                        ilh?.LogMessage(LoggingLevel.Information, "Provisioning: Configuration Deleted "+app.Name, null);
                        db.DeleteApp(app.Id);
                        continue;
                    }

                    // Once a name is found it sticks for every later application in this loop, so
                    // the first stored application with a customer name wins.
                    if (string.IsNullOrEmpty(provisioningName))
                    {
                        var oldcustomerName = db.FindApp(app.Id)?.CustomerName;
                        if (!string.IsNullOrEmpty(oldcustomerName))
                        {
                            // remember the customer that was used for this configuration
                            provisioningName = oldcustomerName;
                        }
                    }

                    // The upgrade runs before mapping, so the mapped data reflects the upgraded
                    // application.
                    apm.PerformUpgrade(app);

                    await SystemMessageHelper.CreateSystemMessage(context, app.Name, string.Empty, "Configuration Saved");

                    ilh?.LogMessage(LoggingLevel.Information, "Provisioning: Configuration Saved "+app.Name, null);

                    var dataApp = apm.MapApplication(app, provisioningName);

                    db.SaveApp(dataApp);
                }
                catch (Exception ex)
                {
                    // A failed application is logged at Information level only. It does not change
                    // the returned result.
                    ilh?.LogMessage(LoggingLevel.Information, "Provisioning: Configuration failed " + app.Name + ": " + ex.Message, null);
                    // continue with other applications if an error has occurred with one
                }
            }

            // This is judged on the server list, not on save outcomes, so Continue is still
            // returned when every save failed. It halts on initial sync whatever ContinueOnError
            // says.
            if (apps.All(a => a.IsDeleted))
            {
                context.UpdateBag(this.UpdateSource, "Default_Provisioning_Status", "No applications configured for this customer/user", false, false);
                ilh?.LogMessage(LoggingLevel.Information, "Provisioning: No applications configured for this customer/user", null);
                context.UpdateBag(this.UpdateSource, "Default_Provisioning_Download_Failed", true, false, false);

                return new HandlerResult(this.IsInitialSync ? HandlerResults.Halt : HandlerResults.Branch);
            }

            // Reached only when at least one application was not marked deleted.
            this.AfterProvisioning(context);
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
