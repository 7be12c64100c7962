/*
 * Profiler report choices: all handlers, total time per handler, or average time per handler.
 */
using Serilog;
using Serilog.Context;
using Smartphone.Core.Business.Configuration.Handlers;

namespace Smartphone.Core.Framework.Profiler
{
    public enum ProfilerReportType
    {
        AllHandlers,
        TotalTimeHandlers,
        AverageTimeHandlers
    }
}
