/*
 * Keeps one set of log-area flags for the whole process and answers whether a given area is
 * enabled. ShouldLog fills the cache on first use. It prefers the integer value saved in storage
 * and otherwise falls back to the configuration manager's LogAreas. SetLogAreas overwrites the
 * cache and saves it, so a later reload reads the same flags back. Reset either forces Messaging
 * only or clears the cache so the next ShouldLog loads it again.
 */
#nullable enable

using System;
using Smartphone.Core.Business.Configuration.Handlers;
using DiagnosticsHandlers = Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// Helper class that providers the static LogArea that should
    /// be logged at runtime. Only written to once per app-session
    /// either when the first logger instance is saved or when the
    /// logging <see cref="IScheduledTask"/> succeeds.
    /// </summary>
    public static class LogAreaHelper
    {
        /// <summary>
        /// Null means not loaded yet; once set, every ShouldLog call reuses it until SetLogAreas or
        /// Reset replaces it.
        /// </summary>
        private static LogAreas? _areas;
        private static String fileName = "Reserved_LogAreas";

        public static Boolean ShouldLog(LogAreas area)
        {
            if (_areas == null)
            {
                IStorageProvider storageProvider = ServiceRegistry.RequestService<IStorageProvider>();
                if (storageProvider != null)
                {
                    var areasFromDisk = storageProvider.ReadFile(fileName);
                    if (!String.IsNullOrEmpty(areasFromDisk))
                    {
                        // A saved value takes precedence over configuration; for example, flags 1
                        // and 4 saved as "5" parse back to the same combination.
                        _areas = (LogAreas) Int32.Parse(areasFromDisk);
                        return _areas.Value.HasFlag(area);
                    }
                }

                // The manager is kept in the field below once found; until then each call repeats
                // the lookup and returns false without caching anything.
                if (configurationManager == null)
                    configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
                
                // If we don't have a config, just return false for now
                if (configurationManager == null) return false;
                
                _areas = configurationManager.LogAreas;
            }

            return _areas.Value.HasFlag(area);
        }
        
        public static void SetLogAreas(LogAreas areas)
        {
            _areas = areas;
            // The flags are saved in integer form so that ShouldLog can parse them back after the
            // cache is cleared.
            ServiceRegistry.RequestService<IStorageProvider>()?.SaveFile(fileName, ((int)areas).ToString());
            var loggingHandler = ServiceRegistry.RequestService<ILoggingHandler>();
            loggingHandler?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, "Logging level changed to {logLevel}", new object[] { areas.ToString() });
        }
        
        public static void Reset(bool logFrameworkEvents)
        {
            if (logFrameworkEvents)
            {
                _areas = LogAreas.Messaging;
                return;
            }
            _areas = null;
        }
        
        private static IConfigurationManager? configurationManager;
    }
}
