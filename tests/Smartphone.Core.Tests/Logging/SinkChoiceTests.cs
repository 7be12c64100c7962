using System;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;
using Smartphone.Core.Tests.Data;
using Smartphone.Core.Tests.Messaging;
using Xunit;

namespace Smartphone.Core.Tests.Logging
{
    [Collection("ServiceRegistry")]
    public class SinkChoiceTests
    {
        [Theory]
        [InlineData("{'SeqSettings': { 'ServerUrl': 'http://127.0.0.1:9/' }, 'HttpSinkSettings': { 'RequestUri': 'http://127.0.0.1:9/api/logs' }, 'RollingFileSettings': { 'SubDirectory': 'log' } }",
            typeof(SeqLoggingHandler), typeof(AggregateExceptionHandler))]
        [InlineData("{'SeqSettings': { 'ServerUrl': 'seq' }, 'HttpSinkSettings': { 'RequestUri': 'http://127.0.0.1:9/api/logs' }, 'RollingFileSettings': { 'SubDirectory': 'log' } }",
            typeof(HttpSinkLoggingHandler), typeof(AggregateExceptionHandler))]
        [InlineData("{'HttpSinkSettings': { 'RequestUri': 'ftp://127.0.0.1/logs' }, 'RollingFileSettings': { 'SubDirectory': 'log' } }",
            typeof(RollingFileLoggingHandler), typeof(LoggingExceptionHandler))]
        [InlineData("{}", null, null)]
        public void TheApplicationLogsToTheFirstOfSeqTheHttpSinkAndTheRollingFileThatItsSettingsMakeValid(string settings, Type logger, Type exceptions)
        {
            using (var storage = new AppStorage())
            {
                var application = FilesystemConfigurationProviderTests.Application("Deliveries", DateTimeOffset.UtcNow);
                ((JObject)application["GlobalConfiguration"]).Merge(JObject.Parse(settings.Replace('\'', '"')));
                storage.WriteApplicationFile(application);
                ServiceRegistry.RequireService<IFilesystemConfigurationProvider>().LoadConfiguration();
                ServiceRegistry.RegisterService(Fake<IServerApi>.With());
                try
                {
                    new ConfigurationManager().UpdateApp(7);

                    Assert.Equal(logger, ServiceRegistry.RequestService<ILoggingHandler>()?.GetType());
                    Assert.Equal(exceptions, ServiceRegistry.RequestService<IExceptionHandler>()?.GetType());
                }
                finally
                {
                    ServiceRegistry.RemoveService<IServerApi>();
                    ServiceRegistry.RemoveService<ILoggingHandler>();
                    ServiceRegistry.RemoveService<IExceptionHandler>();
                    Log.CloseAndFlush();
                }
            }
        }
    }
}
