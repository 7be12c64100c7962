using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Shared by the logging handlers: builds their Serilog loggers and writes their events.
    /// While <see cref="CacheLogging"/> is set no logger can take the events yet, so they are kept in memory
    /// and written to the logger that exists when caching stops, or when a message asks for the cache to be sent.
    /// </summary>
    public static class LoggingHelper
    {
        private const int MaxCachedEvents = 1000;

        private static readonly ConcurrentQueue<LogEvent> CachedEvents = new ConcurrentQueue<LogEvent>();

        private static volatile bool _cacheLogging;

        public static bool CacheLogging
        {
            get { return _cacheLogging; }
            set
            {
                _cacheLogging = value;
                if (!value)
                {
                    WriteCachedEvents(Log.Logger);
                }
            }
        }

        /// <summary>
        /// Starts the configuration of a handler's logger; the events carry the device's details when asked.
        /// </summary>
        internal static LoggerConfiguration CreateConfiguration(bool includeDeviceDetails)
        {
            var configuration = new LoggerConfiguration().MinimumLevel.Debug();
            var device = includeDeviceDetails ? ServiceRegistry.RequestService<IDeviceInfoService>() : null;
            if (device != null)
            {
                configuration = configuration.Enrich.WithProperty("SerialNumber", device.SerialNumber)
                    .Enrich.WithProperty("Model", device.ModelName)
                    .Enrich.WithProperty("Platform", device.Platform)
                    .Enrich.WithProperty("AppVersion", device.AppVersion);
            }
            return configuration;
        }

        /// <summary>
        /// Makes the logger of a new handler the global Serilog logger (which the tracing providers write to)
        /// and closes the logger it replaces.
        /// </summary>
        internal static Logger Activate(Logger logger)
        {
            var previous = Log.Logger;
            Log.Logger = logger;
            (previous as IDisposable)?.Dispose();
            return logger;
        }

        internal static void Write(ILogger logger, LoggingLevel level, string message, object[] values, bool sendCacheLog)
        {
            Write(logger, ToLogEventLevel(level), null, message, values, null, sendCacheLog);
        }

        internal static void Write(ILogger logger, Exception e, IDictionary<string, string> data)
        {
            Write(logger, LogEventLevel.Error, e, "Exception: {ExceptionMessage}", new object[] { e.Message }, data, false);
        }

        private static void Write(ILogger logger, LogEventLevel level, Exception e, string message, object[] values, IDictionary<string, string> data, bool sendCacheLog)
        {
            if (logger == null)
            {
                return;
            }
            try
            {
                MessageTemplate template;
                IEnumerable<LogEventProperty> properties;
                if (!logger.BindMessageTemplate(message ?? string.Empty, values, out template, out properties))
                {
                    return;
                }

                var logEvent = new LogEvent(DateTimeOffset.Now, level, e, template, properties);
                if (data != null)
                {
                    foreach (var pair in data)
                    {
                        logEvent.AddOrUpdateProperty(new LogEventProperty(pair.Key, new ScalarValue(pair.Value)));
                    }
                }

                if (CacheLogging && !sendCacheLog)
                {
                    CachedEvents.Enqueue(logEvent);
                    LogEvent dropped;
                    while (CachedEvents.Count > MaxCachedEvents && CachedEvents.TryDequeue(out dropped))
                    {
                    }
                    return;
                }

                if (sendCacheLog)
                {
                    WriteCachedEvents(logger);
                }
                logger.Write(logEvent);
            }
            catch (Exception)
            {
                // logging must never break the caller
            }
        }

        private static void WriteCachedEvents(ILogger logger)
        {
            LogEvent logEvent;
            while (CachedEvents.TryDequeue(out logEvent))
            {
                try
                {
                    logger.Write(logEvent);
                }
                catch (Exception)
                {
                    // logging must never break the caller
                }
            }
        }

        private static LogEventLevel ToLogEventLevel(LoggingLevel level)
        {
            // the levels are Serilog's under the names the callers use (Info, Warn, Critical...); any other logs as information
            switch (level)
            {
                case LoggingLevel.Verbose:
                    return LogEventLevel.Verbose;
                case LoggingLevel.Debug:
                    return LogEventLevel.Debug;
                case LoggingLevel.Warning:
                    return LogEventLevel.Warning;
                case LoggingLevel.Error:
                    return LogEventLevel.Error;
                case LoggingLevel.Fatal:
                    return LogEventLevel.Fatal;
                default:
                    return LogEventLevel.Information;
            }
        }
    }
}
