using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public interface IProcessActionHandler : IHandler, IProfileObject
    {
        bool CanHandle(ProcessAction acation); 

        /// <summary>
        /// Reports only a bool, not a HandlerResult.
        /// </summary>
        Task<bool> CallHandler(ProcessAction action, EvaluationContext context); 

        /// <summary>
        /// Settable, unlike ActionInfo on form action handlers.
        /// </summary>
        ProcessAction ProcessActionInfo { get; set; }

        void SetProfilerRun(Guid? run);

        /// <summary>
        /// This guid is set when the profiler is active to allow us to group handler
        /// invocations
        /// </summary>
        Guid? ProfilerRun { get; }
    }
}
