using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Reports each exception to several exception handlers; one that fails does not keep the others from reporting.
    /// </summary>
    public class AggregateExceptionHandler : IExceptionHandler
    {
        private readonly List<IExceptionHandler> _handlers;

        public AggregateExceptionHandler(List<IExceptionHandler> handlers)
        {
            _handlers = handlers ?? new List<IExceptionHandler>();
        }

        public void Report(Exception e, IDictionary<string, string> data)
        {
            foreach (var handler in _handlers)
            {
                try
                {
                    handler.Report(e, data);
                }
                catch (Exception)
                {
                    // an exception handler that fails must not stop the others
                }
            }
        }

        /// <summary>
        /// Reports are enriched automatically only when every handler enriches its own.
        /// </summary>
        public bool AutoEnrich
        {
            get { return _handlers.All(h => h.AutoEnrich); }
        }
    }
}
