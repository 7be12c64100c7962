using System;
using System.IO;
using Serilog;
using Serilog.Core;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Writes the application's log events to daily log files in a folder of the app's storage; a file that reaches
    /// the size limit is continued in a new one, and only the newest files are kept.
    /// </summary>
    public class RollingFileLoggingHandler : ILoggingHandler
    {
        private Logger _logger;

        /// <summary>
        /// Starts writing the log files.
        /// </summary>
        /// <param name="settings">The folder, the size and count limits of the files.</param>
        /// <param name="usePublicFolder">Writes to the app's shared storage, which can be read from outside the app, instead of its private storage.</param>
        /// <param name="includeDeviceDetails">Whether each event carries the device's details.</param>
        /// <param name="logAreas">The areas the application logs.</param>
        public void Initialise(RollingFileSettings settings, bool usePublicFolder, bool includeDeviceDetails, LogAreas logAreas)
        {
            LogAreas = logAreas;
            LogFrameworkEvents = settings.LogFrameworkEvents;

            var configuration = LoggingHelper.CreateConfiguration(includeDeviceDetails);
            var storage = ServiceRegistry.RequestService<IStorageProvider>();
            if (storage != null)
            {
                var folder = storage.GetPathForFile(settings.SubDirectory ?? string.Empty, false, !usePublicFolder);
                configuration = configuration.WriteTo.File(Path.Combine(folder, "log-.txt"),
                    rollingInterval: RollingInterval.Day,
                    fileSizeLimitBytes: settings.MaxFileSizeInByte > 0 ? settings.MaxFileSizeInByte : (long?)null,
                    rollOnFileSizeLimit: settings.MaxFileSizeInByte > 0,
                    retainedFileCountLimit: settings.FileCountLimit > 0 ? settings.FileCountLimit : (int?)null);
            }
            _logger = LoggingHelper.Activate(configuration.CreateLogger());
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
