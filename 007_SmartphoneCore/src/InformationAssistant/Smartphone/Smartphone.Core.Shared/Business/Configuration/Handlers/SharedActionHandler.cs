using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework.Tracing;
using Tracing = Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    /// <summary>
    /// Provides a composite behavior of a standard <see cref="DynamicFormActionHandler"/> and a <see cref="ProcessActionHandler"/>.
    /// This intended for cases where a form behavior needs to do the same action as a process behavior.
    /// </summary>
    public abstract class SharedActionHandler : IDynamicFormActionHandler, IProcessActionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SharedActionHandler"/> class.
        /// </summary>
        protected SharedActionHandler()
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
        /// Gets or sets the dynamic form action info.
        /// </summary>
        public DynamicFormAction ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the process action info.
        /// </summary>
        public ProcessAction ProcessActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the specific result to override on failure.
        /// </summary>
        public HandlerResults? SpecificResult { get; set; }

        /// <summary>
        /// Allows for a 'halt on fail' setting to be used instead of the specific result.
        /// </summary>
        public bool HaltOnFail { get; set; }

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
        /// Gets or sets the value that determines if the 'trigger' action should be hidden from diagnostic logging.
        /// </summary>
        public bool HideFromLogging { get; set; }

        /// <summary>
        /// Sets the <see cref="ProfilerManager">Profiler run id</see>.
        /// </summary>
        /// <param name="run">The run id value.</param>
        public void SetProfilerRun(Guid? run)
        {
            _profilerRun = run;
        }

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
        /// Gets or sets the value that determines if the action handler is a finally
        /// block handler by default.
        /// </summary>
        public bool IsFinallyHandler { get; set; }

        /// <inheritdoc/>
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

        /// <inheritdoc/>
        public async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // During the call, ActionInfo holds the incoming action's values so that
            // SharedHandlerImpl can read the current action through ActionInfo.
            DynamicFormAction original = ActionInfo;
            System.Action restore = null;

            // With no configured action, the incoming action object itself is adopted for the
            // call.
            if (ActionInfo == null)
            {
                ActionInfo = action;
            }
            else
            {
                // A configured ActionInfo is overwritten in place rather than replaced. The five
                // fields are saved first so the closure can put them back on that same object.
                var savedType = original.ActionType;
                var savedSource = original.ActionSource;
                var savedData = original.Data;
                var savedCustomName = original.CustomActionName;
                var savedIdentifier = original.Identifier;
                restore = () =>
                {
                    original.ActionType = savedType;
                    original.ActionSource = savedSource;
                    original.Data = savedData;
                    original.CustomActionName = savedCustomName;
                    original.Identifier = savedIdentifier;
                };

                ActionInfo.ActionType = action.ActionType;
                ActionInfo.ActionSource = action.ActionSource;
                ActionInfo.Data = action.Data;
                ActionInfo.CustomActionName = action.CustomActionName;
                ActionInfo.Identifier = action.Identifier;
            }

            // Overload for use as a dynamic form action handler
            bool result = await SharedHandlerImpl(context);

            // The configured object's fields are restored first; then ActionInfo is pointed back
            // at the original, which drops any action adopted for this call.
            restore?.Invoke();
            ActionInfo = original;

            // On failure, a configured SpecificResult takes precedence over HaltOnFail.
            if (!result)       // Failed, so return whatever response is expected, whether it halts or continues
            {
                if (SpecificResult.HasValue)
                {
                    return new HandlerResult(SpecificResult.Value);
                }
            }

            // Success always continues. Failure halts only when HaltOnFail is set and no
            // SpecificResult applied.
            return (result || !HaltOnFail) ? new HandlerResult(HandlerResults.Continue) : new HandlerResult(HandlerResults.Halt);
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

                ProfilerManager pm = ServiceRegistry.RequestService<ProfilerManager>();

                // Start and completion are reported to the profiler only when a run id is set.
                if (_profilerRun.HasValue)
                {
                    pm.StartExecution(_profilerRun, this);
                }

                HandlerResult result = await Handle(action, context);

                if (_profilerRun.HasValue)
                {
                    pm?.CompleteExecution(_profilerRun, this);
                }

                // The result code is recorded before tracing so that CurrentHandler reflects it.
                idm.SetResult(this, result.Result);

                // Tracing is written only when IsEnabled is exactly true.
                if (Tracing.Tracing.IsEnabled == true)
                {
                    JObject diagnostics = null;
                    // The cast picks the form-handler overload of Track, because this class
                    // implements both handler interfaces.
                    Tracing.Tracing.Track((IDynamicFormActionHandler)this);
                    Tracing.Tracing.Write(TraceLevel.Diagnostic, SourceOperation.HandlerExecution, new TraceActionInfo(action), diagnostics, idm.CurrentHandler(this));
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

        /// <inheritdoc/>
        public bool CanHandle(ProcessAction action)
        {
            // Process actions match on action type alone; the identifier is not compared. Both the
            // action and ProcessActionInfo must be non-null.
            return (action.ActionType == ProcessActionInfo.ActionType);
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

        /// <inheritdoc/>
        public async Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            // Unlike the form path, the process path replaces ProcessActionInfo for the call
            // instead of mutating it, and puts the original back afterwards.
            ProcessAction original = ProcessActionInfo;
            ProcessActionInfo = action;

            bool result = await SharedHandlerImpl(context);

            ProcessActionInfo = original;

            // SpecificResult is not used here. The result is false only when the handler failed
            // and HaltOnFail is set.
            return (result || !HaltOnFail);
        }

        /// <summary>
        /// Gets or sets the value that designates that if this process has no parent.
        /// </summary>
        public bool PassParentProcessAsDefault { get; set; }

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
                idm.RegisterHandler(this);

                ProfilerManager pm = ServiceRegistry.RequestService<ProfilerManager>();

                if (_profilerRun.HasValue)
                {
                    pm.StartExecution(_profilerRun, this);
                }

                bool result = await Handle(action, context);

                if (_profilerRun.HasValue)
                {
                    pm?.CompleteExecution(_profilerRun, this);
                }

                // The bool is mapped to Continue or Halt so the diagnostics manager records the
                // same codes as the form path.
                idm.SetResult(this, result ? HandlerResults.Continue : HandlerResults.Halt);

                if (Tracing.Tracing.IsEnabled == true)
                {
                    JObject diagnostics = null;
                    // The cast picks the process-handler overload of Track.
                    Tracing.Tracing.Track((IProcessActionHandler)this);
                    Tracing.Tracing.Write(TraceLevel.Diagnostic, SourceOperation.HandlerExecution, new TraceActionInfo(action), diagnostics, idm.CurrentHandler(this));
                }

                return result;
            }
            catch (Exception ex)
            {
                string diagInfo = idm.GetDiagnosticInfo(this);
                IDynamicFormViewModelShared vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                string temp = diagInfo;
                ExceptionHandler.ProcessException(ex, vm, temp);
            }

            // After a caught exception the process continues.
            return true;
        }

        /// <summary>
        /// Method to implement so the shared handler is either called as a
        /// <see cref="DynamicFormActionHandler"/> or <see cref="ProcessActionHandler"/> instance.
        /// </summary>
        /// <param name="context">The current <see cref="EvaluationContext"/> instance.</param>
        /// <returns>True on success, false otherwise.</returns>
        protected virtual Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // The default does nothing and reports success. Derived handlers override it to do
            // their work.
            return Task.FromResult(true);
        }

        private Guid? _profilerRun;
        private JObject _diagnostics;
    }
}
