using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.Core.Tests.Data
{
    [Collection("ServiceRegistry")]
    public class FilesystemConfigurationProviderTests
    {
        /// <summary>An application file as the provisioning server sends an application, with one process configuration.</summary>
        public static JObject Application(string description, DateTimeOffset lastModified, bool isDeleted = false)
        {
            return new JObject
            {
                ["Id"] = 7,
                ["Name"] = "Deliveries",
                ["Desc"] = description,
                ["LastModified"] = lastModified,
                ["IsDeleted"] = isDeleted,
                ["GlobalConfiguration"] = new JObject { ["InitialProcess"] = "Deliveries_Main", ["CachedEntities"] = new JArray("Job") },
                ["Processes"] = new JArray(new JObject
                {
                    ["ProcessConfig"] = new JObject { ["ProcessConfigId"] = "Deliveries_Main", ["InitialForm"] = true }
                })
            };
        }

        [Fact]
        public void ApplicationFileIsLoadedIntoTheConfigurationDatabase()
        {
            using (var storage = new AppStorage())
            {
                storage.WriteApplicationFile(Application("Deliveries of the day", DateTimeOffset.UtcNow));

                Assert.True(ServiceRegistry.RequireService<IFilesystemConfigurationProvider>().LoadConfiguration());

                var app = storage.ConfigurationDatabase.FindApp(7);
                Assert.Equal("Deliveries of the day", app.Description);
                Assert.Equal(ApplicationSource.LocalStorage, app.Source);
                Assert.True(storage.ConfigurationDatabase.Any(ApplicationSource.LocalStorage));
                Assert.Equal("Deliveries_Main", Assert.Single(storage.ConfigurationDatabase.LoadApplicationProcesses(app)).ProcessConfig.ProcessConfigId);
            }
        }

        [Fact]
        public void OnlyANewerFileReplacesTheApplicationAndADeletedOneRemovesIt()
        {
            using (var storage = new AppStorage())
            {
                var provider = new FilesystemConfigurationProvider();
                Assert.False(provider.LoadConfiguration());

                var saved = DateTimeOffset.UtcNow.AddDays(-1);
                storage.WriteApplicationFile(Application("first", saved));
                provider.LoadConfiguration();

                storage.WriteApplicationFile(Application("older", saved.AddHours(-1)));
                provider.LoadConfiguration();
                Assert.Equal("first", storage.ConfigurationDatabase.FindApp(7).Description);

                storage.WriteApplicationFile(Application("newer", saved.AddHours(1)));
                provider.LoadConfiguration();
                Assert.Equal("newer", storage.ConfigurationDatabase.FindApp(7).Description);

                storage.WriteApplicationFile(Application("newer", saved.AddHours(1), isDeleted: true));
                Assert.True(provider.LoadConfiguration());
                Assert.Null(storage.ConfigurationDatabase.FindApp(7));
            }
        }
    }
}
