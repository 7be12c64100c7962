/*
 * Formats each trace entry that passes the level and operation filters into one line and hands it
 * to a write delegate supplied by the caller. Debug and both Track overloads do nothing.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;

namespace Smartphone.Core.Framework.Tracing
{
	public class ConsoleTracingProvider : ITracingProvider
	{
		private Action<string> _writeLogicFunc;

		public ConsoleTracingProvider(Action<string> traceWriteFunc)
		{
			// The defaults accept every level and every operation until the properties are
			// changed.
			TraceLevel = TraceLevel.Diagnostic;
			SourceOperations = SourceOperation.All;
			_writeLogicFunc = traceWriteFunc;
		}
		public TraceLevel TraceLevel { get; set; }
		public SourceOperation SourceOperations { get; set; }

		public void Debug(string info, string arg1Name, object arg1, string arg2Name, object arg2)
		{
			
		}

		public void Write(TraceLevel level, SourceOperation operation, JObject diagnostics, string messageFormat, string actionType, params object[] args)
		{
			// A level passes when its enum value is at or below TraceLevel. SourceOperations of
			// None also lets every operation through.
			if (level <= TraceLevel)
			{
				if (SourceOperations == SourceOperation.None || SourceOperations.HasFlag(operation))
				{
					// The resulting line reads "[level] operation (formatted message) -
					// diagnostics", because {3} takes the formatted message and {2} takes the
					// diagnostics JSON.
					string message = string.Format("[{0}] {1} ({3}) - {2}", level, operation, diagnostics, string.Format(messageFormat, args), actionType);
					_writeLogicFunc.Invoke(message);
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
