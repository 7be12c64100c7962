using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.Core.Tests.Provisioning
{
    [Collection("ServiceRegistry")]
    public class SampleApplicationTests
    {
        /// <summary>The application folders that the server stand-in (stubs/Server) serves.</summary>
        static string AppsFolder()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "Server", "apps")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", "Server", "apps");
        }

        [Fact]
        public async Task EachSampleApplicationStartsOnAPageWhoseButtonOpensTheNextPage()
        {
            var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();
            foreach (var application in Directory.GetDirectories(AppsFolder()))
            {
                foreach (var file in Directory.GetFiles(Path.Combine(application, "Processes"), "*.json"))
                {
                    configurationManager.CacheForm(0, File.ReadAllText(file).DeserializeJsonString<ConfigFile>());
                }

                var global = JObject.Parse(File.ReadAllText(Path.Combine(application, "GlobalConfiguration.json")));
                var config = configurationManager.GetProcessConfig(global["InitialProcess"].Value<string>());
                var process = new Process(config);
                Assert.Equal(config.Pages[0].PageId, process.CurrentPage.PageId);

                var button = process.CurrentPage.Controls.OfType<DynamicButtonControl>().Single();
                var result = await process.ProcessEvent(new DynamicFormAction(ActionType.ButtonPress) { Identifier = button.ControlName });

                Assert.Equal(HandlerResults.Branch, result.Result);
                Assert.Equal(config.Pages[1].PageId, process.CurrentPage.PageId);
            }
        }
    }
}
