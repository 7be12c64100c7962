/*
 * Applies the same level and operation filters and the same line layout as the console provider,
 * then sends the line to Serilog's static Log at the matching severity. Debug and both Track
 * overloads do nothing.
 */
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Framework.Tracing
{
	public class SeqTracingProvider : ITracingProvider
	{
		public TraceLevel TraceLevel { get; set; }
		public SourceOperation SourceOperations { get; set; }
		private IDiagnosticsManager _diagnostics;

		public SeqTracingProvider()
		{
			// The defaults let every level and every operation through.
			TraceLevel = TraceLevel.Diagnostic;
			SourceOperations = SourceOperation.All;
        }

		public void Debug(string info, string arg1Name, object arg1, string arg2Name, object arg2)
		{
            
		}

		public void Write(TraceLevel level, SourceOperation operation, JObject diagnostics, string messageFormat, string actionDetail, params object[] args)
		{
			if (level <= TraceLevel)
			{
				if (SourceOperations == SourceOperation.None || SourceOperations.HasFlag(operation))
				{
					// Produces "[level] operation (formatted message) - diagnostics", since {3} is
					// the formatted message and {2} the diagnostics JSON.
					var message = string.Format("[{0}] {1} ({3}) - {2}", level, operation, diagnostics, string.Format(messageFormat, args), actionDetail);
                    // Only Diagnostic, Error, Info and Warn are written. Any other level passes
                    // the filters but produces no log call.
                    switch (level)
                    {

                        case TraceLevel.Diagnostic:
							// Serilog treats the string as a message template, with operation
							// supplied as the value for its first property token.
							Log.Debug(message, operation);
							break;
						case TraceLevel.Error:
							Log.Error(message, operation);
							break;
						case TraceLevel.Info:
							Log.Information(message, operation);
							break;
						case TraceLevel.Warn:
							Log.Warning(message, operation);
							break;
					}
				}
			}
		}

		public void Track(IDynamicFormActionHandler handler)
		{
		}
        public void Track(IProcessActionHandler handler)
        {
        }
    }
}
