using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework.Tracing;
using Tracing = Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    /// <summary>
    /// Represents an action handler that processes a <see cref="DynamicFormAction"/>
    /// </summary>
    public abstract class DynamicFormActionHandler : IDynamicFormActionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicFormActionHandler"/> class.
        /// </summary>
        protected DynamicFormActionHandler()
        {
            // Each instance gets its own id so that profiling and diagnostic logging can tell
            // handlers of the same type apart.
            InstanceId = Guid.NewGuid();
        }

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
        public bool CanHandle(DynamicFormAction action)
        {
            if ((action == null) || (ActionInfo == null))
            {
                return false;
            }

            // A match needs the same action type and either the same identifier or a configured
            // identifier of "*". For example, a configured "*" matches an incoming identifier of
            // "Save".
            return ((action.ActionType == ActionInfo.ActionType) && ((action.Identifier == ActionInfo.Identifier) || (ActionInfo.Identifier == "*")));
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

        /// <inheritdoc />
        public DynamicFormAction ActionInfo { get; set; }

        /// <summary>
        /// Sets the profiler run state for this handler.
        /// </summary>
        /// <param name="enabled">If handler to be enabled for profiling.</param>
        /// <remarks>
        /// Internal use only
        /// </remarks>
        public void SetProfilerState(bool enabled)
        {
            ProfilerManager pm = ServiceRegistry.RequestService<ProfilerManager>();

            // If no run id has been set through SetProfilerRun, the profiler is never called.
            if (_profilerRun.HasValue)
            {
                pm.SetRunState(_profilerRun, this, enabled);
            }
        }

        /// <summary>
        /// Calls the internal shared handler implementation.
        /// </summary>
        /// <param name="action">The dynamic form action to perform.</param>
        /// <param name="context">The <see cref="EvaluationContext"/> instance.</param>
        /// <returns>The handler result.</returns>
        public async Task<HandlerResult> CallHandler(DynamicFormAction action, EvaluationContext context)
        {
            IDiagnosticsManager idm = ServiceRegistry.RequestService<IDiagnosticsManager>();

            try
            {
                // The handler is registered before it runs so that GetDiagnosticInfo in the catch
                // block can describe it.
                idm.RegisterHandler(this);

                HandlerResult result;

                // With no current process, Handle is never called and Halt is recorded. The
                // profiler is not touched in that case either.
                if (context.CurrentProcess == null)
                {
                    result = new HandlerResult(HandlerResults.Halt);
                }
                else
                {
                    ProfilerManager pm = ServiceRegistry.RequestService<ProfilerManager>();

                    // Start and completion are reported only when a run id is set. A missing
                    // profiler service is tolerated.
                    if (_profilerRun.HasValue)
                    {
                        pm?.StartExecution(_profilerRun, this);
                    }

                    result = await Handle(action, context);

                    if (_profilerRun.HasValue)
                    {
                        pm?.CompleteExecution(_profilerRun, this);
                    }
                }

                // The result code is recorded on every path that does not throw, including the
                // halt for a missing process.
                idm.SetResult(this, result.Result);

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
            // After a caught exception the chain continues.
            return new HandlerResult(HandlerResults.Continue);
        }

        /// <summary>
        /// Gets the handlers that should be considered active given a particular configuration.
        /// For example, if a handler finds that some child handler should be used over itself,
        /// the list could just return the child.
        /// 
        /// In general this method should be implemented by handlers that have some way to control
        /// one or more other handlers, then returning which ones should "apply".
        /// </summary>
        /// <returns>The active handlers.</returns>
        public IEnumerable<IDynamicFormActionHandler> GetActiveHandlers()
        {
            // This base has no child handlers, so the list holds only this instance.
            List<IDynamicFormActionHandler> result = new List<IDynamicFormActionHandler>() { this };
            return result;
        }

        /// <summary>
        /// Gets or sets the value that determines if the 'trigger' action should be hidden from diagnostic logging.
        /// </summary>
        public bool HideFromLogging { get; set; }

        /// <summary>
        /// Gets or sets the value that determines if the action handler is a finally
        /// block handler by default.
        /// </summary>
        public bool IsFinallyHandler { get; set; }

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
        /// Implementation of the method of performing the action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="context">The evaluation context.</param>
        /// <returns>The handler result.</returns>
        public abstract Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context);

        private Guid? _profilerRun;
        private JObject _diagnostics;
    }
}
