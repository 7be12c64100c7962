using System;
using System.Collections.Generic;
using Serilog;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Reports exceptions as error events to the application's Serilog logger (the Seq server when one is configured),
    /// with the report's data as properties of the event.
    /// </summary>
    public class SeqExceptionHandler : IExceptionHandler
    {
        public void Report(Exception e, IDictionary<string, string> data)
        {
            LoggingHelper.Write(Log.Logger, e, data);
        }

        public bool AutoEnrich
        {
            get { return false; }
        }
    }
}
