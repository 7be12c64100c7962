using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.Core.Tests.Engine
{
    [Collection("ServiceRegistry")]
    public class ProcessConfigurationTests
    {
        const string Core = "Smartphone.Core.Business.Configuration";

        // A process configuration as the configuration service sends it: polymorphic parts carry their "$type".
        static readonly string OrdersConfig = @"{
  'ProcessConfig': {
    'ProcessConfigId': 'Orders',
    'Processes': [ { 'ProcessId': 'Orders', 'DestinationPageId': 'List' } ],
    'Pages': [
      { 'PageId': 'List', 'Handlers': [
        { '$type': 'CORE.Handlers.PropertyHandlers.StringAppendPropertyHandler, Smartphone.Core',
          'ActionInfo': { 'ActionType': 'ButtonPress', 'Identifier': '*' }, 'PropertyName': 'Log', 'AppendProperty': 'One' },
        { '$type': 'CORE.Handlers.ConditionalHandlers.BranchAggregationConditionHandler, Smartphone.Core',
          'ActionInfo': { 'ActionType': 'ButtonPress', 'Identifier': 'Go' },
          'Condition': { '$type': 'CORE.Conditions.EqualityCondition, Smartphone.Core', 'PropertyName': 'Mode', 'ComparisonValue': 'Stop' },
          'TrueHandlers': [ { '$type': 'CORE.Handlers.PropertyHandlers.ExpandPropertyHandler, Smartphone.Core', 'PropertyName': 'Mode', 'HaltOnFail': true } ],
          'FalseHandlers': [ { '$type': 'CORE.Handlers.PropertyHandlers.StringAppendPropertyHandler, Smartphone.Core', 'PropertyName': 'Log', 'AppendProperty': 'Two' } ] },
        { '$type': 'CORE.Handlers.NavigationHandlers.PageNavigationHandler, Smartphone.Core',
          'ActionInfo': { 'ActionType': 'ButtonPress', 'Identifier': 'Jump' }, 'DestinationPage': 'Detail' },
        { '$type': 'CORE.Handlers.PropertyHandlers.StringAppendPropertyHandler, Smartphone.Core',
          'ActionInfo': { 'ActionType': 'ButtonPress', 'Identifier': '*' }, 'PropertyName': 'Log', 'AppendProperty': 'Three' }
      ] },
      { 'PageId': 'Detail' }
    ]
  }
}".Replace('\'', '"').Replace("CORE", Core);

        static async Task<(Process Process, HandlerResult Result)> Press(string button, string mode)
        {
            var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();
            configurationManager.CacheForm(0, OrdersConfig.DeserializeJsonString<ConfigFile>());

            var process = new Process(configurationManager.GetProcessConfig("Orders"));
            foreach (var (name, value) in new[] { ("One", "1"), ("Two", "2"), ("Three", "3"), ("Mode", mode) })
            {
                process.PropertyBag.UpdateBag(name, value);
            }

            var result = await process.ProcessEvent(new DynamicFormAction(ActionType.ButtonPress) { Identifier = button });
            return (process, result);
        }

        [Fact]
        public async Task PageActionRunsItsHandlersInOrderWhileTheyContinue()
        {
            var (process, result) = await Press("Go", "Go on");

            Assert.Equal(HandlerResults.Continue, result.Result);
            Assert.Equal("1 2 3", process.PropertyBag["Log"]);
        }

        [Fact]
        public async Task HaltOrBranchStopsTheRemainingHandlers()
        {
            // the condition holds: its true branch fails and halts
            var (halted, haltResult) = await Press("Go", "Stop");
            Assert.Equal(HandlerResults.Halt, haltResult.Result);
            Assert.Equal("1", halted.PropertyBag["Log"]);

            // page navigation branches to another page
            var (branched, branchResult) = await Press("Jump", "Go on");
            Assert.Equal(HandlerResults.Branch, branchResult.Result);
            Assert.Equal("1", branched.PropertyBag["Log"]);
            Assert.Equal("Detail", branched.CurrentPage.PageId);
        }
    }
}
