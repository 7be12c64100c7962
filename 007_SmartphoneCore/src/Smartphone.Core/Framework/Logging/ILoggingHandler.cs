/*
 * Logging contract. It logs messages by LoggingLevel with optional format values and a
 * sendCacheLog flag, and logs exceptions separately. It also has a settable framework-events
 * switch and read-only LogAreas.
 */
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.Framework.Logging
{
    public interface ILoggingHandler
    {
        void LogMessage(LoggingLevel level, string message, object[] values = null, bool sendCacheLog = false);

        bool LogFrameworkEvents { get; set; }

        LogAreas LogAreas { get; }

        void LogException(System.Exception e);
    }
}
