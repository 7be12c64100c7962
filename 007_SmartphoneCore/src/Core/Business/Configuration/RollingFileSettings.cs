using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// The log files the application writes on the device, read from the "RollingFileSettings" object of the global configuration.
    /// </summary>
    public class RollingFileSettings
    {
        /// <summary>
        /// The folder of the log files, under the app's storage.
        /// </summary>
        public string SubDirectory { get; set; }

        /// <summary>
        /// How many log files are kept; 0 keeps them all.
        /// </summary>
        public int FileCountLimit { get; set; }

        /// <summary>
        /// The size at which a new log file is started; 0 for no limit.
        /// </summary>
        public int MaxFileSizeInByte { get; set; }

        public bool LogFrameworkEvents { get; set; }

        public bool InitializeTraceLogging { get; set; }

        public TraceLevel TraceLevel { get; set; }

        public SourceOperation SourceOperation { get; set; }
    }
}
