/*
 * Works out the device locale once and caches it for the whole process, then uses it to pick the
 * matching entry from a list of localised messages. LocaleId asks the registered ILocaleRetriever
 * on first read and falls back to the wildcard "*" when none is registered. ResetCurrentLocale
 * clears the cache so the next read asks the service again. GetMessage looks for an exact locale
 * match first and then the "*" entry, and returns a fresh copy of that message or a placeholder.
 */
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Handles descriptive locale helper functions.
    /// </summary>
    public static class LocaleHelper
    {
        /// <summary>
        /// Shared static cache; null means the locale has not been retrieved yet, or that
        /// ResetCurrentLocale has cleared it.
        /// </summary>
        private static string _currentLocale;

        /// <summary>
        /// Returns the system locale.
        /// </summary>
        public static string LocaleId
        {
            get
            {
                if (_currentLocale == null)
                {
                    var logging = ServiceRegistry.RequestService<ILoggingHandler>();
                    ILocaleRetriever service = ServiceRegistry.RequestService<ILocaleRetriever>();

                    if (service != null)
                    {
                        // Logging happens only when a logger exists and framework events or the
                        // Locale log area are switched on.
                        if (logging != null && (logging.LogFrameworkEvents || LogAreaHelper.ShouldLog(LogAreas.Locale)))
                        {
                            logging.LogMessage(LoggingLevel.Information, "Device locale set to {locale}",
                                new object[] {service.LocaleId});
                        }

                        _currentLocale = service.LocaleId;
                    }
                    else
                    {
                        // With no retriever registered, the locale becomes "*". GetMessage then
                        // chooses the wildcard message, because the exact-match search is looking
                        // for "*" too.
                        _currentLocale = "*";
                        if (logging != null && (logging.LogFrameworkEvents || LogAreaHelper.ShouldLog(LogAreas.Locale)))
                        {
                            logging.LogMessage(LoggingLevel.Information, "Device locale could not be found");
                        }
                    }
                }

                return _currentLocale;
            }
        }

        /// <summary>
        /// Resets the cached locale to force a re-retrieval.
        /// </summary>
        public static void ResetCurrentLocale() => _currentLocale = null;

        /// <summary>
        /// Returns the message appropriate for the passed locale.
        /// </summary>
        public static DynamicControlMessage GetMessage(this List<DynamicControlMessage> messages, string msgParameter = null)
        {
            // A list with exactly one message returns it whatever its LCID. With more messages,
            // the exact locale is tried before "*". An empty list falls through to the placeholder
            // below.
            var match = messages.Count == 1
                ? messages.First()
                : messages.FirstOrDefault(m => m.LCID == LocaleId) ??
                  messages.FirstOrDefault(m => m.LCID == "*");
            if (match != null)
            {
                // A new object is returned so that formatting never changes the stored message.
                // Message and Caption are copied and LCID is not. When msgParameter is given, it
                // fills the {0} slot through string.Format.
                return new DynamicControlMessage
                {
                    Message = msgParameter == null ? match.Message : string.Format(match.Message, msgParameter),
                    Caption = match.Caption
                };
            }


            // Returned when neither the device locale nor "*" matches; LCID "?" marks it as a
            // fallback.
            return new DynamicControlMessage
            {
                LCID = "?",
                Message = "Missing resource",
                Caption = "Unknown"
            };
        }
    }
}
