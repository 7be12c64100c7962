/*
 * Tracing contract, filtered by a settable TraceLevel and a settable SourceOperation bit mask.
 * Write takes a level, an operation, a diagnostics JObject, a format, an action type and params
 * args. Debug takes two named arguments, and Track accepts form or process action handlers.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;


namespace Smartphone.Core.Framework.Tracing
{
    /// <summary>
    /// Error is 0 and Diagnostic is 3; Verbose is an alias of Diagnostic.
    /// </summary>
    public enum TraceLevel
    {
        Error,
        Warn,
        Info,
        Diagnostic,
        Verbose = Diagnostic
    }

    /// <summary>
    /// Each non-zero member is its own bit, so masks combine with bitwise OR; for example,
    /// Validation | Navigation = 0x10 | 0x20 = 0x30.
    /// </summary>
    [Flags]
    public enum SourceOperation
    {
        All = 0x00,
        FormHandlerResolve = 0x1,
        PropertyInitialize = 0x2,
        ConditionEvaluation = 0x4,
        VisbilityChanged = 0x8,
        Validation = 0x10,
        Navigation = 0x20,
        EnabledChanged = 0x40,
        Bluetooth = 0x80,
        HandlerExecution = 0x100,
        None = All
    }

    public interface ITracingProvider
    {
        TraceLevel TraceLevel { get; set; }

        SourceOperation SourceOperations { get; set; }

        void Debug(string info, string arg1Name, object arg1, string arg2Name, object arg2);

        void Write(
            TraceLevel level,
            SourceOperation operation,
            JObject diagnostics,
            string messageFormat,
            string actionType,
            params object[] args);

        void Track(IDynamicFormActionHandler hander);
        void Track(IProcessActionHandler handler);
    }
}
