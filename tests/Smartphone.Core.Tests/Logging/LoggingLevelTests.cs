using System.IO;
using System.Linq;
using Serilog;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Tests.Data;
using Xunit;

namespace Smartphone.Core.Tests.Logging
{
    [Collection("ServiceRegistry")]
    public class LoggingLevelTests
    {
        [Fact]
        public void TheLevelsTheAppNamesAreWrittenAtTheirSerilogLevels()
        {
            using var storage = new AppStorage();
            var handler = new RollingFileLoggingHandler();
            handler.Initialise(new RollingFileSettings { SubDirectory = "log" }, false, false, LogAreas.None);

            handler.LogMessage(LoggingLevel.Warn, "warned");
            handler.LogMessage(LoggingLevel.Critical, "failed");
            handler.LogMessage(LoggingLevel.Standard, "noted");
            Log.CloseAndFlush();

            var lines = File.ReadAllLines(Directory.GetFiles(Path.Combine(storage.Folder, "log")).Single());
            Assert.Equal(new[] { "[WRN] warned", "[FTL] failed", "[INF] noted" }, lines.Select(l => l.Substring(l.IndexOf('['))));
        }
    }
}
