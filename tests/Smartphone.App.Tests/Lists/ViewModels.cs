using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Tests.Lists
{
    /// <summary>
    /// The form's view model over a one-page process, set up as the app sets it up.
    /// </summary>
    internal static class ViewModels
    {
        static readonly string OrdersProcess = @"{
  'ProcessConfig': {
    'ProcessConfigId': 'Orders',
    'Processes': [ { 'ProcessId': 'Orders', 'DestinationPageId': 'List' } ],
    'Pages': [ { 'PageId': 'List' } ]
  }
}".Replace('\'', '"');

        public static DynamicFormViewModelShared Orders()
        {
            ServiceRegistry.RegisterService(new TaskManager());
            var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();
            configurationManager.CacheForm(0, OrdersProcess.DeserializeJsonString<ConfigFile>());
            return new DynamicFormViewModelShared(new Process(configurationManager.GetProcessConfig("Orders")));
        }
    }
}
