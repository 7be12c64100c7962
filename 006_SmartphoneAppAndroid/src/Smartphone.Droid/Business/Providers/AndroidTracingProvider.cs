/*
 * Filters trace messages by level and source operation and writes each message that passes both to
 * a supplied callback and to the Android info log. The Track and Debug members do nothing.
 */
using System;
using Newtonsoft.Json;
using Android.OS;
using Android.Util;
using Smartphone.Core.Framework.Tracing;
using Smartphone.Core.Business.Configuration.Handlers;
using Newtonsoft.Json.Linq;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidTracingProvider : ITracingProvider
    {
        private Action<string> _writeLogicFunc;

        public AndroidTracingProvider(Action<string> traceWriteFunc)
        {
            // Defaults are the Verbose level and no operation filter.
            TraceLevel = TraceLevel.Verbose;
            SourceOperations = SourceOperation.None;
            _writeLogicFunc = traceWriteFunc;
        }

        public void Track(IProcessActionHandler handler)
        {
           
        }

        public TraceLevel TraceLevel {get;set;}
        public SourceOperation SourceOperations {get;set;}

        public void Debug(string info, string arg1Name, object arg1, string arg2Name, object arg2)
        {
            
        }

        public void Write(TraceLevel level, 
                          SourceOperation operation,
                          JObject diagnostics,
                          string messageFormat,
                          string actionType,
                          params object[] args)
        {
            // A message passes when its level is at or below the configured TraceLevel.
            if (level <= TraceLevel)
            {
                // None turns operation filtering off; otherwise the operation must be among the
                // set flags.
                if (SourceOperations == SourceOperation.None || SourceOperations.HasFlag(operation))
                {
                    // messageFormat is filled from args with string.Format, so its placeholders
                    // must match args or formatting throws.
                    var output = $"[{level}] {operation} ({diagnostics}) - {string.Format(messageFormat, args)} ({actionType})";

                    _writeLogicFunc?.Invoke(output);

                    Log.Info(Constants.FluidTag,output);
                }
            }
        }

        public void Track(IDynamicFormActionHandler hander)
        {
        }
    }
}
