using System;
using System.IO;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.DAL
{
    /// <summary>
    /// Loads the application configuration files found in the "Configuration" folder of the app's documents into the
    /// configuration database. Each file holds one application as the provisioning server sends it (Id, Name, Desc,
    /// LastModified, GlobalConfiguration, Processes, Settings); an application is saved when it is new or newer than
    /// the saved one, and removed when the file marks it deleted.
    /// </summary>
    public class FilesystemConfigurationProvider : IFilesystemConfigurationProvider
    {
        private const string ConfigurationFolder = "Configuration";

        /// <summary>
        /// Load the configuration into the local db.
        /// </summary>
        /// <returns>Whether application configuration files were found.</returns>
        public bool LoadConfiguration()
        {
            var storage = ServiceRegistry.RequestService<IStorageProvider>();
            var cdb = ServiceRegistry.RequestService<IConfigurationDatabase>();
            if (storage == null || cdb == null)
            {
                return false;
            }

            var folder = storage.GetPathForFile(ConfigurationFolder, true);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return false;
            }

            var logger = ServiceRegistry.RequestService<ILoggingHandler>();
            var found = false;
            foreach (var file in storage.GetFileData(folder, "*.json"))
            {
                ProvisioningApplication app;
                try
                {
                    app = JsonConvert.DeserializeObject<ProvisioningApplication>(file);
                }
                catch (JsonException e)
                {
                    logger?.LogMessage(LoggingLevel.Error, "Provisioning: invalid application configuration file - {Error}", new object[] { e.Message });
                    continue;
                }
                if (app == null || string.IsNullOrEmpty(app.Name))
                {
                    continue;
                }

                found = true;
                var existing = cdb.FindApp(app.Id);
                if (app.IsDeleted)
                {
                    if (existing != null)
                    {
                        cdb.DeleteApp(app.Id);
                        logger?.LogMessage(LoggingLevel.Information, "Provisioning: application {Name} ({Id}) removed", new object[] { app.Name, app.Id });
                    }
                    continue;
                }
                if (existing != null && existing.Timestamp >= app.LastModified.UtcDateTime)
                {
                    continue;
                }

                cdb.SaveApp(new DataApplication
                {
                    Id = app.Id,
                    Name = app.Name,
                    Description = app.Desc ?? app.Name,
                    BaseUrl = app.Settings?.BaseUrl,
                    GlobalConfiguration = app.GlobalConfiguration?.ToString(),
                    Timestamp = app.LastModified.UtcDateTime,
                    CustomerName = existing?.CustomerName,
                    Source = ApplicationSource.LocalStorage,
                    Processes = app.Processes?.ToString()
                });
                logger?.LogMessage(LoggingLevel.Information, "Provisioning: application {Name} ({Id}) loaded from the file system", new object[] { app.Name, app.Id });
            }
            return found;
        }
    }
}
