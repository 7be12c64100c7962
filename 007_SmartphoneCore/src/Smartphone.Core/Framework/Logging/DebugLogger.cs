/*
 * A Serilog sink that renders each event's message and writes it nowhere.
 */
using Serilog;
using Serilog.Core;
using Serilog.Events;


namespace Smartphone.Core.Framework.Logging
{
    public class DebugLogger : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            logEvent.RenderMessage();
        }
    }

}
