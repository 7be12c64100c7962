/*
 * Provisioning client for a second service whose payloads are Configuration objects with
 * gzip-compressed JSON content; its requests go through the inherited ExecuteRequest with
 * compression turned off. MapApplication decompresses the global configuration and processes and
 * substitutes placeholder tokens from a JSON replacements map, adding the application's base URL
 * as [[BaseUrl]]. PerformUpgrade moves local data from an application's previous id to its new one
 * by renaming files that carry the old name and id, then deleting the old database record.
 */
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL.MessagingObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Smartphone.Core.SAL
{
    public class AppProvisioningMCSManager : AppProvisioningManager
    {
        public AppProvisioningMCSManager()
        {
            _provisioningURL = Settings.AppSettings.MCSProvisioningUrl;
        }

        public override string ProvisioningFriendlyName => "Mobile Configuration Service";
        public override string ClientSecret => "<MCS_CLIENT_SECRET>";
        public override string InitialProvisioningUrl => "mobile/applications";
        public override string UpdateProvisioningUrl => "mobile/applications?lastModified={0:yyyyMMddHHmmss.fffffff'Z'}";
        public override string ProcessProvisioningUrl => "mobile/applications/{0}?lastModified={1:yyyyMMddHHmmss.fffffff'Z'}";
        /// <summary>
        /// Makes ExecuteRequest set NoCompression on every request to this service.
        /// </summary>
        public override bool UseCompressionOnRequests => false;
        public override async Task<System.Collections.Generic.List<IProvisioningApplication>> GetApplications(IRestRequest request)
        {
            var response = await ExecuteRequest<List<Business.Configuration.Handlers.ProvisioningHandlers.Configuration>>(request);

            var configurations = new List<IProvisioningApplication>();

            if ((response?.Data) != null)
            {
                configurations.AddRange(response.Data);
            }

            return configurations;
        }

        public override async Task<IProvisioningApplication> GetProcesses(IRestRequest request)
        {
            var response = await ExecuteRequest<Business.Configuration.Handlers.ProvisioningHandlers.Configuration>(request);

            return (response?.Data);
        }

        public override void PerformUpgrade(IProvisioningApplication application)
        {
            var database = ServiceRegistry.RequestService<IConfigurationDatabase>();

            // Without the database service there is nothing to migrate, so it returns silently.
            if (database == null)
            {
                return;
            }

            // An application already stored under its new id counts as migrated, so repeat calls
            // do nothing.
            if (database.FindApp(application.Id) != null)
            {
                return;
            }

            var app = application as Business.Configuration.Handlers.ProvisioningHandlers.Configuration;

            if (app.OldApplicationId != null)
            {
                var oldid = app.OldApplicationId.Value;

                var oldapp = database.FindApp(oldid);

                // If the old record is gone, the files are left alone too.
                if (oldapp == null)
                {
                    return;
                }

                // Files are matched on name plus id: old app Jobs with id 7 gives Jobs7, so
                // Jobs7_form.json becomes Jobs12_form.json when the new id is 12.
                var oldNameFormat = $"{oldapp.Name}{oldid}";

                var newNameFormat = $"{app.Name}{app.Id}";

                var fileProvider = ServiceRegistry.RequestService<IStorageProvider>();

                if (fileProvider != null)
                {
                    var oldNamedFiles = fileProvider.GetFileList(true);

                    foreach (var file in oldNamedFiles.Where(f => f.Item1.Contains(oldNameFormat)))
                    {
                        var newFilename = file.Item1.Replace(oldNameFormat, newNameFormat);

                        // Any file already at the target name is deleted first, so the move does
                        // not collide with it.
                        fileProvider.DeleteFile(newFilename, false, true);

                        fileProvider.MoveFile(file.Item1, newFilename);
                    }
                }

                // The old record is removed even when no storage provider was available and no
                // files were renamed.
                database.DeleteApp(oldid);
            }
        }



        public override Business.DataObjects.DataApplication MapApplication(IProvisioningApplication application, string customerName)
        {
            var mcsapp = application as Business.Configuration.Handlers.ProvisioningHandlers.Configuration;
            var app = new DataApplication
            {
                Id = mcsapp.Id,
                Name = mcsapp.Name,
                BaseUrl = mcsapp.BaseUrl,
                Timestamp = mcsapp.LastModified.ToUniversalTime().DateTime,
                Description = mcsapp.Name,
                CustomerName = customerName,
                Source = ApplicationSource.MobileConfigurationService
            };

            // Placeholders in the global configuration always get replacements, including
            // [[BaseUrl]]; processes get them only when UseProcessReplacements is set, and without
            // [[BaseUrl]].
            app.GlobalConfiguration = Replace(UnZip(mcsapp.GlobalConfiguration), mcsapp.Replacements, mcsapp.BaseUrl);

            if (mcsapp.Processes != null)
            {
                app.Processes = UnZip(mcsapp.Processes);
                if (mcsapp.UseProcessReplacements)
                {
                    app.Processes = Replace(app.Processes, mcsapp.Replacements, null);
                }
            }

            return app;
        }

        /// <summary>
        /// Decompresses a gzip byte array into a UTF-8 string; a null array makes the MemoryStream
        /// constructor throw.
        /// </summary>
        private string UnZip(byte[] bytes)
        {
            using (var archiveData = new MemoryStream(bytes))
            using (var output = new MemoryStream())
            using (var archive = new GZipStream(archiveData, CompressionMode.Decompress))
            {
                archive.CopyTo(output);
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }

        /// <summary>
        /// Returns config unchanged when replacements is empty, parses to no entries, or fails to
        /// parse; a map that already has a [[BaseUrl]] key makes Add throw, which also ends in the
        /// catch.
        /// </summary>
        private string Replace(string config, string replacements, string baseUrl)
        {
            if (string.IsNullOrEmpty(replacements) == false)
            {
                try
                {
                    var replacementValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(replacements) ?? new Dictionary<string, string>();

                    if (baseUrl != null)
                    {
                        replacementValues.Add("[[BaseUrl]]", baseUrl);
                    }

                    if (replacementValues.Count > 0)
                    {
                        // Keys are escaped and joined into one alternation, so the text is scanned
                        // once and substituted values are never rescanned; keys [[Host]] and
                        // [[BaseUrl]] give \[\[Host]]|\[\[BaseUrl]].
                        string regex = String.Join("|", from k in replacementValues.Keys select Regex.Escape(k));
                        return Regex.Replace(config, regex, m => replacementValues[m.Value]);
                    }
                }
                catch (Exception)
                {
                    return config;
                }

            }

            return config;
        }
    }
}
