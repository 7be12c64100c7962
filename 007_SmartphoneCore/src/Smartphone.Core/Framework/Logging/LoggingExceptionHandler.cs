using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Reports exceptions to the registered <see cref="ILoggingHandler"/>, followed by the report's data.
    /// </summary>
    public class LoggingExceptionHandler : IExceptionHandler
    {
        public void Report(Exception e, IDictionary<string, string> data)
        {
            var logger = ServiceRegistry.RequestService<ILoggingHandler>();
            if (logger == null)
            {
                return;
            }

            logger.LogException(e);
            if (data != null && data.Count > 0)
            {
                logger.LogMessage(LoggingLevel.Error, "Exception details: {Details}",
                    new object[] { string.Join(Environment.NewLine, data.Select(d => d.Key + ": " + d.Value)) });
            }
        }

        public bool AutoEnrich
        {
            get { return false; }
        }
    }
}
