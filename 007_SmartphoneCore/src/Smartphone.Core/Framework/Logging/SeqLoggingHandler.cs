using System;
using Serilog;
using Serilog.Core;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Sends the application's log events, with the device's details, to the Seq server of its configuration.
    /// </summary>
    public class SeqLoggingHandler : ILoggingHandler
    {
        private readonly Logger _logger;

        public SeqLoggingHandler(SeqSettings settings, LogAreas logAreas)
        {
            LogAreas = logAreas;
            LogFrameworkEvents = settings.LogFrameworkEvents;
            _logger = LoggingHelper.Activate(LoggingHelper.CreateConfiguration(true)
                .WriteTo.Seq(settings.ServerUrl, apiKey: settings.ApiKey)
                .CreateLogger());
        }

        public bool LogFrameworkEvents { get; set; }

        public LogAreas LogAreas { get; private set; }

        public void LogMessage(LoggingLevel level, string message, object[] values = null, bool sendCacheLog = false)
        {
            LoggingHelper.Write(_logger, level, message, values, sendCacheLog);
        }

        public void LogException(Exception e)
        {
            LoggingHelper.Write(_logger, e, null);
        }
    }
}
