using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework.Tracing;
using Tracing = Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    /// <summary>
    /// <para>
    /// Represents an action handler that processes a <see cref="Process"/> (<see cref="ProcessAction"/>)
    /// </para>
    /// </summary>
    public abstract class ProcessActionHandler : IProcessActionHandler
    {       
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessActionHandler"/> class.
        /// </summary>
        protected ProcessActionHandler()
        {
            // Each instance gets its own id so that profiling and diagnostic logging can tell
            // handlers of the same type apart.
            InstanceId = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the process action info for the current request.
        /// </summary>
        public ProcessAction ProcessActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the instance id.
        /// This field is used for profiling and diagnostic logging.
        /// </summary>
        public Guid InstanceId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// This field is used for profiling and diagnostic logging.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the context source to search for data values to use in 
        /// the handler operation.  
        /// If not provided the value overrides the current action context evaluation setting.
        /// </summary>
        public EvaluationContextSource? ContextSource { get; set; }

        /// <summary>
        /// Gets or sets the context source to update for data values to use in 
        /// the handler operation.  
        /// If not provided the value overrides the current action context evaluation setting.
        /// </summary>
        public EvaluationContextSource? UpdateSource { get; set; }

        /// <summary>
        /// Determines if this action handler can handle the requested action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>True if the handler can handle the action, false if not.</returns>
        public bool CanHandle(ProcessAction action)
        {
            // Process actions match on action type alone; the identifier is not compared. Both the
            // action and ProcessActionInfo must be non-null.
            return (action.ActionType == ProcessActionInfo.ActionType);
        }

        /// <summary>
        /// Sets the <see cref="ProfilerManager">Profiler run id</see>.
        /// </summary>
        /// <param name="run">The run id value.</param>
        public void SetProfilerRun(Guid? run)
        {
            _profilerRun = run;
        }

        /// <summary>
        /// Gets the <see cref="ProfilerManager">Profiler</see> run id.
        /// </summary>
        /// <remarks>
        /// Internal use only
        /// </remarks>
        public Guid? ProfilerRun
        {
            get { return _profilerRun; }
        }

        /// <summary>
        /// Gets the <see cref="Diagnostics"/> data for the 'system' logging.
        /// </summary>
        [JsonIgnore]
        public virtual string Diagnostics
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the <see cref="Diagnostics"/> for the 'system' logging.
        /// The <see cref="IDebugProvider"/> will replace the JObject with a string value of the object via ToObject
        /// if/when the 'as JSON' method is called on it.
        /// </summary>
        /// <see cref="Diagnostics"/>
        [JsonIgnore]
        public virtual JObject DiagnosticsObject
        {
            get { return _diagnostics; }
        }

        /// <summary>
        /// Gets or sets the value that determines if the 'trigger' action should be hidden from diagnostic logging.
        /// </summary>
        public bool HideFromLogging { get; set; }

        /// <summary>
        /// Processes the specified action and related parameters.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="context">The evaluation context.</param>
        /// <returns>True if the action was successful, false if not.</returns>
        public async Task<bool> CallHandler(ProcessAction action, EvaluationContext context)
        {
            IDiagnosticsManager idm = ServiceRegistry.RequestService<IDiagnosticsManager>();

            try
            {
                // The handler is registered before it runs so that GetDiagnosticInfo in the catch
                // block can describe it.
                idm.RegisterHandler(this);

                ProfilerManager pm = ServiceRegistry.RequestService<ProfilerManager>();

                // Start and completion are reported only when a run id is set. A missing profiler
                // service is tolerated.
                if (_profilerRun.HasValue)
                {
                    pm?.StartExecution(_profilerRun, this);
                }

                bool result = await Handle(action, context);

                if (_profilerRun.HasValue)
                {
                    pm?.CompleteExecution(_profilerRun, this);
                }

                // The bool is mapped to Continue or Halt so the diagnostics manager records the
                // same codes as form handlers.
                idm.SetResult(this, result ? HandlerResults.Continue : HandlerResults.Halt);

                // Tracing is written only when IsEnabled is exactly true.
                if (Tracing.Tracing.IsEnabled == true)
                {
                    Tracing.Tracing.Track(this);
                    Tracing.Tracing.Write(TraceLevel.Diagnostic, SourceOperation.HandlerExecution, new TraceActionInfo(action), null, idm.CurrentHandler(this));
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception is passed to ExceptionHandler together with this handler's
                // diagnostic info.
                string diagInfo = idm.GetDiagnosticInfo(this);
                IDynamicFormViewModelShared vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                string temp = diagInfo;
                ExceptionHandler.ProcessException(ex, vm, temp);
            }

            // After a caught exception the process continues, just as if the handler had
            // succeeded.
            return true;
        }

        /// <summary>
        /// Implementation of the method of performing the process action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="context">The evaluation context.</param>
        /// <returns>True if the action completed successfully, false otherwise.</returns>
        public abstract Task<bool> Handle(ProcessAction action, EvaluationContext context);

        private Guid? _profilerRun;
        private JObject _diagnostics;
    }
}
