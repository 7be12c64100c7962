using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.Core.Tests.Engine
{
    [Collection("ServiceRegistry")]
    public class AppActionNamesTests
    {
        // Handlers configured under the core's action names
        static readonly string PageConfig = @"{
  'ProcessConfig': {
    'ProcessConfigId': 'Names',
    'Processes': [ { 'ProcessId': 'Names', 'DestinationPageId': 'Start' } ],
    'Pages': [
      { 'PageId': 'Start', 'Handlers': [
        { '$type': 'Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers.StringAppendPropertyHandler, Smartphone.Core',
          'ActionInfo': { 'ActionType': 'ButtonPress', 'Identifier': 'Save' }, 'PropertyName': 'Log', 'AppendProperty': 'Button' },
        { '$type': 'Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers.StringAppendPropertyHandler, Smartphone.Core',
          'ActionInfo': { 'ActionType': 'MenuItemSelect', 'Identifier': '*' }, 'PropertyName': 'Log', 'AppendProperty': 'Menu' }
      ] }
    ]
  }
}".Replace('\'', '"');

        [Fact]
        public async Task TheAppsButtonAndDrawerActionsRunTheHandlersConfiguredUnderTheCoresNames()
        {
            var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();
            configurationManager.CacheForm(0, PageConfig.DeserializeJsonString<ConfigFile>());
            var process = new Process(configurationManager.GetProcessConfig("Names"));
            process.PropertyBag.UpdateBag("Button", "button");
            process.PropertyBag.UpdateBag("Menu", "menu");

            // as PelsaroButton and the drawer menu raise them
            await process.ProcessEvent(new DynamicFormAction(ActionType.ButtonClick) { Identifier = "Save" });
            await process.ProcessEvent(new DynamicFormAction(ActionType.ToolbarItemClick) { Identifier = "Settings" });

            Assert.Equal("button menu", process.PropertyBag["Log"]);
        }
    }
}
