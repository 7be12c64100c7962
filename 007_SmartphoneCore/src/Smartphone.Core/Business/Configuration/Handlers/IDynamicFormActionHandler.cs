using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public interface IDynamicFormActionHandler : IHandler, IProfileObject
    {
        bool CanHandle(DynamicFormAction action);

        DynamicFormAction ActionInfo { get; }

        /// <summary>
        /// Returns a HandlerResult, while IProcessActionHandler's CallHandler returns only a bool.
        /// </summary>
        Task<HandlerResult> CallHandler(DynamicFormAction action, EvaluationContext context);

        IEnumerable<IDynamicFormActionHandler> GetActiveHandlers();

        /// <summary>
        /// Sets the ProfilerRun value below; pass null when no profiler run applies.
        /// </summary>
        void SetProfilerRun(Guid? run);

        /// <summary>
        /// This guid is set when the profiler is active to allow us to group handler
        /// invocations
        /// </summary>
        Guid? ProfilerRun { get; }

        bool IsFinallyHandler { get; set; }
    }
}
