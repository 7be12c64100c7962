/*
 * Drives a dynamic-form app through a stack of processes. The top of the stack is the live
 * process, and each process below is one it was pushed from. Push, pop, replace and unwind keep
 * the ten process events wired only to the top process, and forward them to this view model's own
 * events for the view. MoveNext and MoveBack move between pages inside the top process, and
 * PopCurrentProcess follows the configured route or falls back to the parent when a process
 * completes or cancels. UI, scanner and authentication actions pass through ProcessEvent into a
 * queue that runs one task at a time; the queue is cancelled and rebuilt whenever the page id
 * changes. HandleFormChange adds system menus and handlers to the new page, runs PageLoad,
 * notifies the view, and then runs PostLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework.Tracing;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.DynamicForms
{
    /// <summary>
    /// The view model class for the processing of a Dynamic Form app
    /// a Dynamic Form app is any UI Shape laid out in an xml config file and that is 'navigated' by virtue of a 'MoveNext' and a 'MoveBack' method
    /// Logic, navigation, validation and event handling are all accomplished here.
    /// This class is intended to serve all client platforms - with any platform specific logic isolated to the view.
    /// </summary>
    public class DynamicFormViewModelShared : IDynamicFormViewModelShared
    {
        private const string MenuUpdateConfiguration = "System_Menu_DebugUpdateConfiguration";

        private const string MenuViewPropertyBag = "System_Menu_ViewPropertyBag";
        /// <summary>
        /// Static, so one bound scanner is shared by every instance. SetActiveScanner and
        /// ClearActiveScanner manage it, and SetScannerState attaches or detaches
        /// GenerateBarcodeEvent as pages enable or disable scanning.
        /// </summary>
        private static IScanner _currentScanner;
        /// <summary>
        /// Static lock around the gating checks in ProcessEvent. It makes the read and set of
        /// _isProcessingUI one step, so two UI actions cannot both pass the check.
        /// </summary>
        private static object _eventLock = new object();

        /// <summary>
        /// Task management to ensure thread safety and synchronisation
        /// </summary>
        private CancellationTokenSource _taskQueueCancellationToken = new CancellationTokenSource();

        /// <summary>
        /// FIFO of queued event tasks. The head is the task that is running or has just finished.
        /// RunNextTask removes a finished head and starts the next one, and every access locks on
        /// the queue object itself.
        /// </summary>
        private Queue<Task> _tasks = new Queue<Task>();

        /// <summary>
        /// The top is CurrentProcess. Stack&lt;T&gt; enumerates from the top down, so ToList()[1]
        /// is the parent of the top process, and that index pattern appears throughout this class.
        /// </summary>
        private Stack<IProcess> _procesStack;

        /// <summary>
        /// Sandbox system access
        /// </summary>
        private Dictionary<string, SandboxContext> _sandboxes = new Dictionary<string, SandboxContext>();
        /// <summary>
        /// Static, although _sandboxes belongs to each instance, so sandbox access is serialised
        /// across all instances.
        /// </summary>
        private static readonly object _sandboxLock = new object();

        /// <summary>
        /// Task manager
        /// </summary>
        private TaskManager _taskManager;

        /// <summary>
        /// Scanning behaviour (new app central scanning mechanism is queue based)
        /// </summary>
        private bool _useScanQueue;

        /// <summary>
        /// Set when PopCurrentProcess pops a process with ProcessCompleted and no route.
        /// PostLoadComplete reads it after the next PostLoad, calls IFormNavigator.CleanUp once,
        /// and clears it.
        /// </summary>
        private bool _processCompleted;

        /// <summary>
        /// For internal navigation forms state
        /// </summary>
        private bool _suppressFormChange;

        /// <summary>
        /// Indicates whether a view has a UI action outstanding 
        /// </summary>
        private bool _isProcessingUI;

        /// <summary>
        /// Indicates whether a view has been asked for its UI to be locked 
        /// </summary>
        private bool _uiHandlersBlocked;

        /// <summary>
        /// Indicates whether list editing is enabled
        /// </summary>
        private bool _listEditingState;

        /// <summary>
        /// Records the last known page Id
        /// </summary>
        private string _currentPageId;

        /// <summary>
        /// Indicates whether the task queue should be locked
        /// </summary>
        private bool _queueTaskLocked;

        /// <summary>
        /// Constructor for the view model
        /// </summary>
        /// <param name="p">The root process configuration</param>
        /// <param name="valueManager">The value manager for the process</param>
        public DynamicFormViewModelShared(IProcess p, IValueManager valueManager = null)
        {
            // Registered before PushProcess runs, so any service lookup made while the first
            // process starts resolves to this instance.
            ServiceRegistry.RegisterService<IDynamicFormViewModelShared>(this);

            // The task manager gets a back-reference to this view model.
            _taskManager = ServiceRegistry.RequestService<TaskManager>();
            _taskManager.ViewModel = this;

            _procesStack = new Stack<IProcess>();

            // Must be assigned before PushProcess, because HandleFormChange rebinds the
            // ValueManager to the new page.
            ValueManager = valueManager ?? new ValueManager();

            // Constructors cannot await. The push runs synchronously up to its first await that
            // does not complete at once, and the rest continues without being observed here.
            PushProcess(p);
        }

        /// <inheritdoc />
        public event EventHandler<PropertyBagChangedEventArgs> OnPropertyChange;

        /// <inheritdoc />
        public event EventHandler<PropertyRowChangedEventArgs> OnListRowChange;

        /// <inheritdoc />
        public event EventHandler<ProcessEventArgs> OnCustomProcessEvent;

        /// <inheritdoc />
        public event EventHandler OnFormChange;

        /// <inheritdoc />
        public event EventHandler OnConfigurationChange;

        /// <inheritdoc />
        public event EventHandler<ProcessChangeEventArgs> OnProcessPop;

        /// <inheritdoc />
        public event EventHandler<ProcessChangeEventArgs> OnProcessPush;

        /// <inheritdoc />
        public event EventHandler<ProcessChangeEventArgs> OnProcessCompleting;

        /// <inheritdoc />
        public event EventHandler<ScanViewStateEventArgs> OnScanViewStateChange;

        /// <inheritdoc />
        public event EventHandler OnPageDestroyed;

        /// <inheritdoc />
        public event EventHandler<FocusEventArgs> OnFocusChange;

        /// <inheritdoc />
        public event EventHandler OnEndListRefresh;

        /// <inheritdoc />
        public event EventHandler<LoadingEventArgs> OnLoading;

        /// <inheritdoc />
        public event EventHandler OnThemeChange;

        /// <inheritdoc />
        public event EventHandler<RequestDataUpdateEventArgs> OnRequestDataUpdate;

        /// <inheritdoc />
        public event EventHandler<PickerContentChangeEventArgs> OnPickerContentChange;

        /// <inheritdoc />
        public event EventHandler OnLocaleChange;

        /// <inheritdoc />
        public event EventHandler<FormStateChangeEventArgs> OnFormStateChange;

        /// <inheritdoc />
        public event EventHandler<FormUpdateEventArgs> OnFormUpdate;

        /// <inheritdoc />
        public event EventHandler<ListEditStateChangeEventArgs> OnListEditStateChange;

        /// <inheritdoc />
        public bool IsFormDataValid => NextEnabledConditionMet && ValueManager.AreControlsValid();

        /// <inheritdoc />
        public FormState CurrentFormState { get; private set; }

        /// <inheritdoc />
        public PropertyBag PropertyBag => CurrentProcess?.PropertyBag;

        /// <inheritdoc />
        public PropertyBag ChildProcessBag { get; set; }

        /// <inheritdoc />
        public IProcess CurrentProcess
        {
            get
            {
                // Returns null for a null or empty stack. Callers that use ?. on CurrentProcess
                // therefore fall back to their defaults, such as false for CanGoBack.
                if (_procesStack == null)
                {
                    return null;
                }

                if (_procesStack.Count == 0)
                {
                    return null;
                }

                return _procesStack.Peek();
            }
        }

        /// <inheritdoc />
        public IValueManager ValueManager { get; private set; }

        /// <inheritdoc />
        public bool CanGoBack => CurrentProcess?.CanGoBack ?? false;

        /// <inheritdoc />
        public bool IsExitProcess => CurrentProcess?.IsExitProcess ?? false;

        /// <inheritdoc />
        public bool IsInOtherForm { get; set; }

        /// <inheritdoc />
        public bool IsInPhotoProcess { get; set; }

        /// <inheritdoc />
        public IScanner CurrentScanner => _currentScanner;

        /// <summary>
        /// Binds a scanner so that scan support can be run opportunistically
        /// </summary>
        /// <param name="scanner">The type of scanner, i.e. zebra or symbol</param>
        /// <returns>An indication of success or failure</returns>
        public static bool SetActiveScanner(IScanner scanner)
        {
            // Any exception lands in the catch, which logs it, leaves no scanner bound and returns
            // false. This includes the exception ClearActiveScanner throws when the previous
            // scanner is still enabled, and one thrown by Open.
            try
            {
                ClearActiveScanner();

                _currentScanner = scanner;
                _currentScanner.Open();

                return true;
            }
            catch (Exception ex)
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, "SetActiveScanner - " + ex.Message);

                _currentScanner = null;
                return false;
            }
        }

        /// <summary>
        /// Clears any active scanner that is running (cannot clear while in use)
        /// </summary>
        public static void ClearActiveScanner()
        {
            // Does nothing when no scanner is bound. An enabled scanner makes this throw
            // InvalidOperationException, so callers must disable it first, for example through
            // SetScannerState(false).
            if (_currentScanner != null)
            {
                if (_currentScanner.ScannerEnabled)
                {
                    throw new InvalidOperationException("Current scanner is enabled and therefore cannot be cleared.");
                }

                _currentScanner.Close();
                _currentScanner = null;
            }
        }

        /// <inheritdoc />
        public void LinkAuthHandlers()
        {
            // Does nothing when no IServerApi is registered. Each call adds another subscription,
            // so it should be paired with UnlinkAuthHandlers to avoid running the handlers twice.
            var serverApi = ServiceRegistry.RequestService<IServerApi>();

            if (serverApi != null)
            {
                serverApi.AuthenticationFailed += HandleAuthenticationFailure;
                serverApi.AuthenticationSuccess += HandleAuthenticationSuccess;
            }
        }

        /// <inheritdoc />
        public void UnlinkAuthHandlers()
        {
            var serverApi = ServiceRegistry.RequestService<IServerApi>();

            if (serverApi != null)
            {
                serverApi.AuthenticationFailed -= HandleAuthenticationFailure;
                serverApi.AuthenticationSuccess -= HandleAuthenticationSuccess;
            }
        }

        /// <inheritdoc />
        public string PageTitle => CurrentProcess?.PageTitle;

        /// <inheritdoc />
        public IEnumerable<IValueControl> Controls(OrientationMode mode = OrientationMode.Agnostic)
        {
            // With no process this returns an empty list, not null, so callers can enumerate the
            // result directly.
            if (CurrentProcess != null)
            {
                return CurrentProcess.VisibleControlSet(mode);
            }

            return new List<IValueControl>();
        }

        /// <inheritdoc />
        public IEnumerable<IValueControl> AllControls(OrientationMode mode = OrientationMode.Agnostic)
        {
            // Same as Controls, but takes the process's full control set rather than only the
            // visible controls.
            if (CurrentProcess != null)
            {
                return CurrentProcess.FullControlSet(mode);
            }

            return new List<IValueControl>();
        }


        /// <inheritdoc />
        public void ApplyConfigurationSettings()
        {
            // _useScanQueue decides whether GenerateBarcodeEvent sends scans to BarcodeScanManager
            // or queues them as form actions.
            var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();

            _useScanQueue = configurationManager.UseScanQueue;

            OnConfigurationChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Peeks the process about to be removed, so callers must raise this before
        /// _procesStack.Pop(). It returns that process only when OnProcessPop has subscribers and
        /// none of them throws. With no subscribers, or when a subscriber throws (the exception is
        /// swallowed), it returns null. On an empty stack Peek throws, and the catch also turns
        /// that into null.
        /// </summary>
        private IProcess RaiseProcessPopEvent()
        {
            var handlers = OnProcessPop;

            try
            {
                if (handlers != null)
                {
                    var p = _procesStack.Peek();

                    handlers(this, new ProcessChangeEventArgs { Process = p });
                    return p;
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Notifies the view that a process is being pushed
        /// </summary>
        private void RaiseProcessPushEvent(IProcess process)
        {
            // Called before the push in every caller, so subscribers still see the old
            // CurrentProcess while this runs.
            OnProcessPush?.Invoke(this, new ProcessChangeEventArgs { Process = process });
        }

        /// <inheritdoc />
        public void ClearProcess(bool resetToFluidAgentLogin)
        {
            // Only the top process is detached through CleanUpProcess. The whole stack is then
            // emptied.
            if (CurrentProcess != null)
            {
                CleanUpProcess(CurrentProcess);

                _procesStack.Clear();
            }

            // If StartApplication returns null, the stack stays empty and CurrentProcess is null.
            var config = ServiceRegistry.RequireService<IConfigurationManager>().StartApplication(resetToFluidAgentLogin);

            if (config != null)
            {
                // PushProcess wires the events and starts the process. The returned task is not
                // awaited here.
                var p = new Process(config) { ParentViewModel = this };

                PushProcess(p);
            }
        }

        /// <inheritdoc />
        public async Task<IProcess> ReplaceProcess(IProcess p)
        {
            // Detaches the events of the outgoing process. Unlike CleanUpProcess, it leaves
            // ParentViewModel and the timed handlers as they are, and it sends no PageLeave.
            // Stack<T>.Pop throws InvalidOperationException on an empty stack, so a process must
            // be present.
            var currentProcess = CurrentProcess;

            if (currentProcess != null)
            {
                currentProcess.OnFormChange -= Process_OnFormChange;
                currentProcess.OnPropertyChange -= HandlePropertyChange;
                currentProcess.OnFormStateChange -= HandleFormStateChange;
                currentProcess.OnFormUpdate -= HandleFormUpdate;
                currentProcess.OnFocusChange -= HandleFocusChange;
                currentProcess.OnEndListRefresh -= HandleEndListRefresh;
                currentProcess.OnListRowChange -= HandleListRowChange;
                currentProcess.OnProcessEvent -= HandleProcessEvent;
                currentProcess.OnRequestDataUpdate -= HandleRequestDataUpdate;
                currentProcess.OnPickerContentChange -= HandlePickerContentChange;
            }

            // Raised before Pop so that subscribers peek the process being replaced.
            RaiseProcessPopEvent();
            _procesStack.Pop();

            return await PushProcess(p);
        }

        /// <inheritdoc />
        public async Task<IProcess> PushProcess(IProcess p)
        {
            // Steps run in this order. The old top is told PageLeave and detached, the new process
            // is wired and pushed, ProcessStarted runs, and then the form change runs. The old
            // process stays on the stack beneath the new one and is wired again when
            // PopCurrentProcess returns to it.
            var current = CurrentProcess;

            if (current != null)
            {
                // Tell the old process its closing
                await current.ProcessEvent(new DynamicFormAction(ActionType.PageLeave));

                // Only the top process may feed this view model's events. Otherwise a background
                // parent could change the view while a child is showing.
                current.OnFormChange -= Process_OnFormChange;
                current.OnPropertyChange -= HandlePropertyChange;
                current.OnListRowChange -= HandleListRowChange;
                current.OnFormStateChange -= HandleFormStateChange;
                current.OnFormUpdate -= HandleFormUpdate;
                current.OnFocusChange -= HandleFocusChange;
                current.OnEndListRefresh -= HandleEndListRefresh;
                current.OnProcessEvent -= HandleProcessEvent;
                current.OnRequestDataUpdate -= HandleRequestDataUpdate;
                current.OnPickerContentChange -= HandlePickerContentChange;
            }

            p.OnFormChange += Process_OnFormChange;
            p.OnPropertyChange += HandlePropertyChange;
            p.OnFormStateChange += HandleFormStateChange;
            p.OnFormUpdate += HandleFormUpdate;
            p.OnFocusChange += HandleFocusChange;
            p.OnEndListRefresh += HandleEndListRefresh;
            p.OnListRowChange += HandleListRowChange;
            p.OnProcessEvent += HandleProcessEvent;
            p.OnRequestDataUpdate += HandleRequestDataUpdate;
            p.OnPickerContentChange += HandlePickerContentChange;

            // All of this is in the ViewModel shared, not the Process itself..
            p.ParentViewModel = this;

            // Raised before the push, so OnProcessPush handlers still see the previous
            // CurrentProcess.
            RaiseProcessPushEvent(p);

            _procesStack.Push(p);

            // CurrentProcess is p at this point, because it was just pushed.
            WriteLogEntry("Navigation: Process {0} started", CurrentProcess.ProcessId);

            // ProcessStarted receives the previous top (null for the first process) as the related
            // process. .Result blocks the caller until the start handling finishes, so the page is
            // set up before HandleFormChange.
            var result = p.ProcessEvent(new ProcessAction(ProcessActionType.ProcessStarted), current, _taskQueueCancellationToken.Token).Result;

            // A false start returns null without a form change. The new process remains pushed and
            // wired.
            if (!result)
            {
                return null;
            }

            // MoveNext sets _suppressFormChange while the process navigates. A push triggered
            // inside that navigation skips this, and MoveNext calls HandleFormChange itself once
            // the navigation returns.
            if (!_suppressFormChange)
            {
                await HandleFormChange();
            }

            return p;
        }

        /// <summary>
        /// Triggers handlers needed at initialization time, but after the binding is done
        /// </summary>
        public void RunEventHandlersForInitialConfig()
        {
            // Both calls only raise events, and ApplyConfigurationSettings also refreshes
            // _useScanQueue first. They do nothing useful until the view has subscribed.
            CheckThemeChange();
            ApplyConfigurationSettings();
        }

        /// <summary>
        /// True when this process's configuration has a route for the action type. There is one
        /// exception: a cancel whose parent on the stack has the same ProcessConfigId. For example,
        /// if config A pushed another instance of A and the child cancels, this returns false, and
        /// the child pops back to its parent instead of following the cancel route.
        /// </summary>
        private bool CheckForNextForm(IProcess process, ProcessActionType actionType)
        {
            if (!process.Config.Navigation.NavigationInfo.ContainsKey(actionType))
            {
                return false;
            }

            // Special case - when completing with no route, we dont want to have completed backwards if theres an exit branch
            // prior to this, we had JUST a process complete with no route following, and it was doing this 'bounce back' action.
            if (actionType == ProcessActionType.ProcessCanceled &&
                _procesStack.Count >= 2 &&
                _procesStack.ToList()[1].Config.ProcessConfigId == process.Config.ProcessConfigId)
            {
                return false;
            }

            return true;
        }

        private IProcess GetNextProcess(string destinationProcess)
        {
            // Only this exact destination id forces provisioning. It also marks the bootstrapped
            // process with the relogin flag.
            var forceProvisioning = destinationProcess == "Default_Provisioning_Process";

            // Empty stack: a start process is created and pushed. No event subscriptions are made
            // here. PopCurrentProcess subscribes to whatever process this method returns.
            if (CurrentProcess == null)
            {
                var initConfig = ServiceRegistry.RequireService<IConfigurationManager>().StartApplication(forceProvisioning);

                if (initConfig != null)
                {
                    var p = new Process(initConfig) { ParentViewModel = this };

                    if (forceProvisioning)
                    {
                        p.PropertyBag["Default_Provisioning_Relogin"] = true;
                    }

                    RaiseProcessPushEvent(p);
                    _procesStack.Push(p);

                    WriteLogEntry("Navigation: Process {0} started", p.ProcessId);
                    // Started synchronously with no related process. The boolean start result is
                    // discarded.
                    _ = p.ProcessEvent(new ProcessAction(ProcessActionType.ProcessStarted), null, _taskQueueCancellationToken.Token).Result;

                    return CurrentProcess;
                }

                return null;
            }

            // Resets the configuration of the process that was just returned to, before it is
            // inspected below.
            CurrentProcess.ResetConfig();

            // A loop process whose CurrentPage is null has finished. It is popped and the process
            // under it is reset. Only one level is unwound this way.
            if (CurrentProcess is LoopProcess && CurrentProcess.CurrentPage == null)
            {
                CleanUpProcess(CurrentProcess);

                RaiseProcessPopEvent();
                _procesStack.Pop();

                CurrentProcess.ResetConfig();
            }

            // Returning to the app selector or provisioning process replaces it with a fresh
            // process from StartApplication. That replacement is pushed without a ProcessStarted
            // action.
            if (CurrentProcess.Config.ProcessConfigId == "Default_App_Selector_Process" ||
                CurrentProcess.Config.ProcessConfigId == "Default_Provisioning_Process")
            {
                var configManager = ServiceRegistry.RequireService<IConfigurationManager>();

                CleanUpProcess(CurrentProcess);

                RaiseProcessPopEvent();
                _procesStack.Pop();

                var menuConfig = configManager.StartApplication(forceProvisioning);
                var menuProcess = new Process(menuConfig) { ParentViewModel = this };

                RaiseProcessPushEvent(menuProcess);
                _procesStack.Push(menuProcess);
            }

            return CurrentProcess;
        }

        /// <summary>
        /// Detaches all ten process events, clears the back-reference and cancels the process's
        /// timed handlers. It does not touch the stack, so callers raise the pop event and pop
        /// separately.
        /// </summary>
        private void CleanUpProcess(IProcess p)
        {
            p.OnFormChange -= Process_OnFormChange;
            p.OnPropertyChange -= HandlePropertyChange;
            p.OnFormStateChange -= HandleFormStateChange;
            p.OnFormUpdate -= HandleFormUpdate;
            p.OnFocusChange -= HandleFocusChange;
            p.OnEndListRefresh -= HandleEndListRefresh;
            p.OnListRowChange -= HandleListRowChange;
            p.OnProcessEvent -= HandleProcessEvent;
            p.OnRequestDataUpdate -= HandleRequestDataUpdate;
            p.OnPickerContentChange -= HandlePickerContentChange;

            p.ParentViewModel = null;

            p.CancelTimedHandlers();
        }

        /// <inheritdoc />
        public async Task<IProcess> PopCurrentProcess(ProcessActionType actionType, string destinationProcess = null)
        {
            // Handles three cases: an empty stack (bootstrap), no usable route (pop back to the
            // parent or unwind), and a route to a new process configuration (push it).
            var previous = CurrentProcess;

            // Empty stack: this starts the application configuration, wires and pushes it, and
            // runs the form change. No PageLeave or ProcessStarted is sent in this case.
            if (previous == null)
            {
                var initConfig = ServiceRegistry.RequestService<IConfigurationManager>().StartApplication();
                var p = new Process(initConfig) { ParentViewModel = this };

                p.OnFormChange += Process_OnFormChange;
                p.OnPropertyChange += HandlePropertyChange;
                p.OnFormStateChange += HandleFormStateChange;
                p.OnFormUpdate += HandleFormUpdate;
                p.OnFocusChange += HandleFocusChange;
                p.OnEndListRefresh += HandleEndListRefresh;
                p.OnListRowChange += HandleListRowChange;
                p.OnProcessEvent += HandleProcessEvent;
                p.OnRequestDataUpdate += HandleRequestDataUpdate;
                p.OnPickerContentChange += HandlePickerContentChange;

                RaiseProcessPushEvent(p);
                _procesStack.Push(p);

                await HandleFormChange();

                return CurrentProcess;
            }

            // Notify the last page that its leaving
            await previous.ProcessEvent(new DynamicFormAction(ActionType.PageLeave));

            // The outgoing process is detached before routing is decided, so nothing it raises
            // from here on reaches the view.
            CleanUpProcess(previous);

            // next stays null unless a route exists with a NextProcessConfigId and its
            // CloseProcessId is empty or equal to the outgoing ProcessId. For example, a route
            // that names a different CloseProcessId leaves next null and takes the pop path.
            DynamicProcessConfig next = null;

            ProcessNavigationInfo pni = null;

            if (CheckForNextForm(previous, actionType))
            {
                // pni is kept so that the routed branch can check the route's Forget mode later.
                pni = previous.Config.Navigation.NavigationInfo[actionType];

                // Move forward in the list
                if (!string.IsNullOrEmpty(pni.NextProcessConfigId))
                {
                    // pull next process into a new object, reset the current page
                    if (string.IsNullOrEmpty(pni.CloseProcessId) || pni.CloseProcessId == previous.ProcessId)
                    {
                        // means 'close me off'
                        var configurationManager = ServiceRegistry.RequireService<IConfigurationManager>();
                        // If the lookup yields null, next stays null and the pop path below runs
                        // as if there were no route.
                        next = configurationManager.GetProcessConfig(pni.NextProcessConfigId);
                    }
                }

                // remove it if its a temp route only to be used once
                if (previous.Config.Navigation.NavigationInfo[actionType].IsTemporary)
                {
                    // A temporary route is removed from NavigationInfo after one use, even when it
                    // gave no next configuration. The next pop with the same action type then
                    // finds no route and CheckForNextForm returns false.
                    previous.Config.Navigation.NavigationInfo.Remove(actionType);
                }
            }

            // No route: the outgoing process is popped and control returns to its parent, or to a
            // destination further down.
            if (next == null)
            {
                // Special case - handle exit on 'complete' branch by using the instruction in the parent

                if (actionType == ProcessActionType.ProcessCompleted)
                {
                    // ToList()[1] is the parent, because the outgoing process is still on top
                    // here.
                    var proc = _procesStack.ToList();

                    if (proc.Count >= 2)
                    {
                        var parent = proc[1];

                        if (parent != null)
                        {
                            // Give the parent a chance to see the subprocess' move to complete
                            await previous.ProcessEvent(new ProcessAction(ProcessActionType.ProcessCompleting), parent, _taskQueueCancellationToken.Token);
                        }
                    }

                    // Picked up by PostLoadComplete after the parent page's PostLoad, which
                    // triggers the navigator clean-up.
                    _processCompleted = true;
                }

                // poppedProcess is null when OnProcessPop has no subscribers, so
                // OnProcessCompleting may carry a null process.
                var poppedProcess = RaiseProcessPopEvent();

                _procesStack.Pop();

                // Special case , if when closing the cancel branch of a subprocess , better delete any temporary property bag items
                if (actionType == ProcessActionType.ProcessCanceled)
                {
                    // Properties are reset into the parent's bag only when a parent remains and
                    // the outgoing process asks for it. An empty stack skips this.
                    if (_procesStack.Any())
                    {
                        if (previous.ProcessDetails != null)
                        {
                            if (previous.ProcessDetails.ResetPropertiesOnCancel)
                            {
                                previous.PropertyBag.ResetPropertiesOnCancel(_procesStack.Peek().PropertyBag);
                            }
                        }
                    }
                }

                // Send event to the parent
                await previous.ProcessEvent(new ProcessAction(actionType), CurrentProcess, _taskQueueCancellationToken.Token);

                // Raised after the parent has handled the outgoing process's completion or
                // cancellation.
                OnProcessCompleting?.Invoke(this, new ProcessChangeEventArgs { Process = poppedProcess });

                // The ProcessComplete hook runs only when tracing is enabled, and only for
                // completions.
                if (Tracing.IsEnabled)
                {
                    if (actionType == ProcessActionType.ProcessCompleted)
                    {
                        ProcessComplete(previous.ProcessId);
                    }
                }

                // Unwinds until the named process is on top or the stack is empty. For example,
                // with C popped and [B, A] left, the destination "A" detaches and pops B and stops
                // at A. An id that is never found empties the stack.
                if (destinationProcess != null)
                {
                    while (CurrentProcess != null)
                    {
                        if (CurrentProcess.ProcessId == destinationProcess)
                        {
                            break;
                        }

                        CleanUpProcess(_procesStack.Peek());

                        RaiseProcessPopEvent();
                        _procesStack.Pop();
                    }
                }

                // May reset, pop a finished loop process, or swap in a fresh selector or
                // provisioning process, and it bootstraps one when the stack is empty.
                var n = GetNextProcess(destinationProcess);

                if (n != null)
                {
                    // The process returned to may carry a pending result. ProcessComplete or
                    // ProcessCanceled is cleared to Continue and the pop repeats for that process.
                    // The recursive call drops destinationProcess. Any other non-Continue value
                    // falls through.
                    if (n.DestinationResult != HandlerResults.Continue)
                    {
                        ProcessActionType result = ProcessActionType.ProcessStarted;

                        switch (n.DestinationResult)
                        {
                            case HandlerResults.ProcessComplete: result = ProcessActionType.ProcessCompleted; break;
                            case HandlerResults.ProcessCanceled: result = ProcessActionType.ProcessCanceled; break;
                        }

                        if (result != ProcessActionType.ProcessStarted)
                        {
                            actionType = result;
                            n.DestinationResult = HandlerResults.Continue;

                            return await PopCurrentProcess(result);
                        }
                    }
                }

                // The process returned to lost its subscriptions when a child was pushed over it,
                // so they are restored before its page is shown.
                if (n != null)
                {
                    n.OnFormChange += Process_OnFormChange;
                    n.OnPropertyChange += HandlePropertyChange;
                    n.OnFormStateChange += HandleFormStateChange;
                    n.OnFormUpdate += HandleFormUpdate;
                    n.OnListRowChange += HandleListRowChange;
                    n.OnFocusChange += HandleFocusChange;
                    n.OnEndListRefresh += HandleEndListRefresh;
                    n.OnProcessEvent += HandleProcessEvent;
                    n.OnRequestDataUpdate += HandleRequestDataUpdate;
                    n.OnPickerContentChange += HandlePickerContentChange;

                    await HandleFormChange();
                }
                else
                {
                    // Nothing left to show: the scanner is disabled and the navigator moves back.
                    HandleProcessFinished();
                }
            }
            else
            {
                // Send event to the parent
                if (previous is LoopProcess)
                {
                    var processParent = _procesStack == null || _procesStack.Count == 1 ? CurrentProcess : _procesStack.ToList()[1];

                    await previous.ProcessEvent(new ProcessAction(actionType), processParent, _taskQueueCancellationToken.Token);
                }
                else
                {
                    await previous.ProcessEvent(new ProcessAction(actionType), CurrentProcess, _taskQueueCancellationToken.Token);
                }

                if (pni != null)
                {
                    // Forget mode pops the outgoing process, so the new one replaces it. In any
                    // other mode it stays underneath, and the new process returns to it when it
                    // finishes.
                    if (pni.Mode == ProcessNavigationMode.Forget)
                    {
                        RaiseProcessPopEvent();
                        _procesStack.Pop();
                    }
                }

                // ParentViewModel is not set here. PushProcess sets it, but only if the process
                // has a page to show.
                var newProcess = new Process(next);

                // Without a first page the new process is never pushed. In Forget mode the
                // outgoing process has already been popped by this point.
                if (newProcess.CurrentPage != null)
                {
                    // Push a new service into the registry, as this process and all subsequent flows will use 
                    // this service instead to resolve the current process.
                    ServiceRegistry.RegisterService<IProcess>(newProcess);

                    // The awaited push sends PageLeave to the current top, which is the outgoing
                    // process unless it was forgotten.
                    await PushProcess(newProcess);

                    return newProcess;
                }
                else
                {
                    // If no form to go to, finish up
                    HandleProcessFinished();
                }
            }

            // Returns the outgoing process, except where a new process was pushed or the pop
            // recursed.
            return previous;
        }

        /// <summary>
        /// Changes raised during MoveNext are ignored, because MoveNext calls HandleFormChange
        /// itself. The task is not awaited.
        /// </summary>
        private void Process_OnFormChange(object sender, PageChangeEventArgs e)
        {
            if (!e.OnMoveNext)
            {
                HandleFormChange();
            }
        }

        /// <inheritdoc />
        public async Task<HandlerResults> MoveBack(bool triggeredFromBackButton = false)
        {
            // While a UI action is outstanding, a hardware back press returns Halt and does
            // nothing. Calls not from the back button go ahead regardless.
            if (_isProcessingUI & triggeredFromBackButton)
            {
                // Ignore
                return HandlerResults.Halt;
            }

            // Requires a current process. Only Continue and Branch change the form, and
            // ProcessCanceled pops the process. Every other result is returned untouched.
            var moveBackResult = await CurrentProcess.MoveBack();

            if (moveBackResult.Result == HandlerResults.Continue ||
                moveBackResult.Result == HandlerResults.Branch)
            {
                Tracing.Write(TraceLevel.Diagnostic, SourceOperation.Navigation, null, null, "Navigated back, form now {0}", CurrentProcess.CurrentPage.PageId);

                await HandleFormChange();
            }
            else if (moveBackResult.Result == HandlerResults.ProcessCanceled)
            {
                WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, ProcessActionType.ProcessCanceled);

                await PopCurrentProcess(ProcessActionType.ProcessCanceled);
            }

            return moveBackResult.Result;
        }

        /// <summary>
        /// The process below the specified one on the stack (the one it was pushed from), or null.
        /// </summary>
        internal IProcess GetParentProcess(IProcess process)
        {
            // The stack enumerates from the top down, so the first item after the given process is
            // the one below it. With [C, B, A], B yields A, while A or a process not on the stack
            // yields null.
            return _procesStack?.SkipWhile(p => p != process).Skip(1).FirstOrDefault();
        }

        private IProcess GetParentProcess()
        {
            // With no stack, or only one process, the top process stands as its own parent,
            // matching how loop processes are routed in PopCurrentProcess.
            if (_procesStack == null)
            {
                return CurrentProcess;
            }

            if (_procesStack.Count == 1)
            {
                return CurrentProcess;
            }

            return _procesStack.ToList()[1];
        }

        /// <inheritdoc />
        public async Task<bool> ReturnToProcess(string returnToProcessId)
        {
            // Pops every process above the app selector or provisioning process, matched by
            // ProcessId, or empties the stack when neither is present.
            while (CurrentProcess != null)
            {
                if (CurrentProcess.ProcessId == "Default_App_Selector_Process")
                {
                    break;
                }

                if (CurrentProcess.ProcessId == "Default_Provisioning_Process")
                {
                    break;
                }

                CleanUpProcess(_procesStack.Peek());

                RaiseProcessPopEvent();
                _procesStack.Pop();
            }

            if (CurrentProcess != null)
            {
                // The remaining root process pushes the requested process itself.
                await CurrentProcess.PushProcess(returnToProcessId);
            }
            else
            {
                var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
                var newProcessConfig = configurationManager.GetProcessConfig(returnToProcessId);

                if (newProcessConfig != null)
                {
                    var p = new Process(newProcessConfig);

                    // ProcessLoading runs before the process is wired or pushed, and therefore
                    // before its ProcessStarted.
                    await p.ProcessEvent(new ProcessAction(ProcessActionType.ProcessLoading), null, _taskQueueCancellationToken.Token);

                    await PushProcess(p);
                }
            }

            // Releases the lock that HandleAuthenticationFailure sets, so queued actions are
            // accepted again. This method always returns true.
            SetQueueTaskLockState(false);

            return true;
        }

        private bool NextEnabledConditionMet
        {
            get
            {
                // Only CurrentProcess is null-guarded. With no process, the condition is null and
                // the result is true.
                var enabledCondition = CurrentProcess?.CurrentPage.NextEnabledCondition;

                if (enabledCondition != null)
                {
                    var conditionContext = EvaluationContext.Create(CurrentProcess);

                    if (!conditionContext.Evaluate(enabledCondition))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <inheritdoc />
        public async void MoveNext()
        {
            // Checks run in order: the page's next-enabled condition first (silently), then
            // validation, which shows a message on failure. Being async void, callers cannot await
            // the navigation or catch its exceptions.
            if (!NextEnabledConditionMet)
            {
                return;
            }

            if (!await ValidateForm())
            {
                return;
            }

            // Somewhat hackish to avoid double handling of form states
            _suppressFormChange = true;

            // Pushes that happen inside this call skip their own form change while the flag is
            // set.
            var navigationResult = await CurrentProcess.MoveNext();

            _suppressFormChange = false;

            // Continue and Branch mean the page changed inside the same process. Other results,
            // except ProcessComplete, leave the form as it is.
            if (navigationResult.Result == HandlerResults.Continue || navigationResult.Result == HandlerResults.Branch)
            {
                Tracing.Write(TraceLevel.Diagnostic, SourceOperation.Navigation, null, null, "Navigated next, form now {0}", CurrentProcess.CurrentPage.PageId);

                await HandleFormChange();
            }
            else if (navigationResult.Result == HandlerResults.ProcessComplete)
            {
                // Keep completing all juxtaposed processes 
                string destinationProcess = navigationResult.Data as string;

                if (!string.IsNullOrEmpty(destinationProcess))
                {
                    // The top process reports completion to its parent first, because the loop
                    // below may pop it without PopCurrentProcess seeing it.
                    await CurrentProcess.ProcessEvent(new ProcessAction(ProcessActionType.ProcessCompleted), GetParentProcess(), _taskQueueCancellationToken.Token);

                    WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, ProcessActionType.ProcessCompleted);

                    if (Tracing.IsEnabled)
                    {
                        ProcessComplete(CurrentProcess.ProcessId);
                    }

                    // Pops until the process below the top is the destination. With [D, C, B, A]
                    // and "A", D and C are popped, and PopCurrentProcess then pops B and lands on
                    // A. If the id is not found, GetPreviousProcessId ends as an empty string, the
                    // stack empties, and PopCurrentProcess bootstraps the start application.
                    while (CurrentProcess != null)
                    {
                        if (GetPreviousProcessId() == destinationProcess)
                        {
                            break;
                        }

                        CleanUpProcess(_procesStack.Peek());

                        RaiseProcessPopEvent();
                        _procesStack.Pop();
                    }

                    await PopCurrentProcess(ProcessActionType.ProcessCompleted);
                }
                else
                {
                    WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, ProcessActionType.ProcessCompleted);

                    await PopCurrentProcess(ProcessActionType.ProcessCompleted);
                }
            }
        }

        /// <inheritdoc />
        public async Task<bool> ValidateForm(List<DynamicControlMessage> defaultMessages = null, VectorTitle vectorTitle = null, SoundType? soundType = null)
        {
            // Only the first failing validator is reported. Message precedence is the validator's
            // own messages (IMessageValidator only), then defaultMessages, then the system
            // invalid-data messages. The sound plays only for an IMessageValidator. Without a
            // notification service nothing is shown, but the result is still false.
            var firstFailedValidator = ValueManager.GetFailingValidator();

            if (firstFailedValidator != null)
            {
                var notificationService = ServiceRegistry.RequestService<INotificationService>();

                if (notificationService != null)
                {
                    if (firstFailedValidator is IMessageValidator)
                    {
                        var firstFailedMessageValidator = firstFailedValidator as IMessageValidator;

                        ServiceRegistry.RequestService<ISoundManager>()?.NotifyMessageBox(NotificationType.Ok, soundType);

                        if (firstFailedMessageValidator.ErrorMessages != null)
                        {
                            await notificationService.ShowMessage(firstFailedMessageValidator.ErrorMessages.GetMessage(), NotificationType.Ok, vectorTitle);
                        }
                        else if (defaultMessages != null)
                        {
                            await notificationService.ShowMessage(defaultMessages.GetMessage(), NotificationType.Ok, vectorTitle);
                        }
                        else
                        {
                            await notificationService.ShowMessage(SystemMessages.InvalidDataMessages.GetMessage(), NotificationType.Ok, vectorTitle);
                        }
                    }
                    else
                    {
                        if (defaultMessages != null)
                        {
                            await notificationService.ShowMessage(defaultMessages.GetMessage(), NotificationType.Ok, vectorTitle);
                        }
                        else
                        {
                            await notificationService.ShowMessage(SystemMessages.InvalidDataMessages.GetMessage(), NotificationType.Ok, vectorTitle);
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The id of the process second from the top, or an empty string when fewer than two are
        /// stacked. MoveNext's unwinding loop relies on that empty string never matching a
        /// non-empty destination.
        /// </summary>
        private string GetPreviousProcessId()
        {
            if (_procesStack.Any())
            {
                var proc = _procesStack.ToList();

                if (proc.Count >= 2)
                {
                    return proc[1].ProcessId;
                }
            }

            return string.Empty;
        }

        /// <inheritdoc />
        public CancellationTokenSource TaskQueueCancellationToken => _taskQueueCancellationToken;

        /// <inheritdoc />
        public void ControlUIHandlers(bool block = false)
        {
            // Only actions whose ActionSource is UserInterface are dropped while blocked. Scanner
            // and system actions still queue.
            _uiHandlersBlocked = block;
        }

        /// <inheritdoc />
        public virtual void ProcessEvent(DynamicFormAction action, ManualResetEvent evt = null)
        {
            // Nothing is queued when there is no process. Inside the lock an action is either
            // dropped, which sets evt so that any waiter is released, or accepted and queued.
            if (CurrentProcess == null)
            {
                return;
            }

            lock (_eventLock)
            {
                // Special case - if the task queue is disabled, and its not priority event please hold
                if (_queueTaskLocked && action.ActionType != ActionType.AuthenticationFailed)
                {
                    evt?.Set();
                    return;
                }

                if (_uiHandlersBlocked)
                {
                    if (action.ActionSource == ActionSource.UserInterface)
                    {
                        evt?.Set();
                        return;
                    }
                }

                // Do not queue UI events if we are already processing a UI event and this is one too
                if (_isProcessingUI && action.ActionSource == ActionSource.UserInterface && action.ActionType != ActionType.BarcodeScanned)
                {
                    evt?.Set();
                    return;
                }

                if (action.ActionSource == ActionSource.UserInterface && action.ActionType != ActionType.BarcodeScanned)
                {
                    // Set under the lock so that the next UI action sees it. It is cleared in the
                    // work's finally block or by ResetTaskQueue.
                    _isProcessingUI = true;
                }
            }

            // Task management
            Func<object, Task> work = async arg =>
            {
                try
                {
                    // The token reaches the task as its state object (the Action<object>, object
                    // constructor), so the Task itself is not bound to it. Cancellation is
                    // observed only here at the start and by the handlers that receive ct.
                    var ct = (CancellationToken)arg;

                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    // Recorded so that the method can tell whether the handler has already moved
                    // to another process. If it has, the result is not turned into a second pop.
                    var originalProcess = CurrentProcess.ProcessId;

                    var handlerResult = await CurrentProcess.ProcessEvent(action, ct);

                    // A cancellation will stay at the current page but run the cancellation handler
                    // if cancel is the end of the route then that 'pops' the page 
                    if (handlerResult.Result == HandlerResults.ProcessCanceled || handlerResult.Result == HandlerResults.ProcessComplete)
                    {
                        // Only the process that produced ProcessCanceled or ProcessComplete is
                        // popped. A handler that already switched processes has done its own
                        // navigation.
                        if (originalProcess == CurrentProcess.ProcessId)
                        {
                            string destinationProcess = handlerResult.Data as string;
                            // Maps the handler result to a process action. For example,
                            // ProcessComplete becomes ProcessCompleted, and anything else reaching
                            // here becomes ProcessCanceled.
                            ProcessActionType actionType = handlerResult.Result == HandlerResults.ProcessComplete ? ProcessActionType.ProcessCompleted : ProcessActionType.ProcessCanceled;

                            if (!string.IsNullOrEmpty(destinationProcess))
                            {
                                WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, actionType);

                                await PopCurrentProcess(actionType, destinationProcess);
                            }
                            else
                            {
                                WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, actionType);

                                await PopCurrentProcess(actionType);

                                // If the pop left nothing on the stack, a back move is attempted.
                                // Its task is not awaited.
                                if (_procesStack.Count == 0)
                                {
                                    MoveBack();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the handler chain go to ExceptionHandler. The finally block
                    // still releases the waiter and clears the UI flag for UI actions other than
                    // barcode scans.
                    ExceptionHandler.ProcessException(ex, this);
                }
                finally
                {
                    evt?.Set();

                    if (action.ActionSource == ActionSource.UserInterface && action.ActionType != ActionType.BarcodeScanned)
                    {
                        _isProcessingUI = false;
                    }
                }
            };

            // Wait blocks the worker thread until the async work finishes. The task therefore
            // reaches RanToCompletion only after the whole handler chain, which keeps the queue
            // strictly one action at a time.
            var t = new Task(arg => work(arg).Wait(), _taskQueueCancellationToken.Token);

            EnqueueTask(t);
        }

        /// <summary>
        /// The task is added first and then offered to RunNextTask, which starts it only if it is
        /// at the head.
        /// </summary>
        private void EnqueueTask(Task t)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(t);
            }

            RunNextTask(t);
        }

        /// <summary>
        /// Serves both as the direct call and as the continuation of each task, and the t argument
        /// is not used to choose. A finished head is dequeued and a not-yet-started head is
        /// started. For example, with T1 running and T2 enqueued, T2 waits until T1's continuation
        /// dequeues T1 and starts T2.
        /// </summary>
        private void RunNextTask(Task t)
        {
            lock (_tasks)
            {
                var nextTask = _tasks.FirstOrDefault();

                if (nextTask != null && nextTask.Status == TaskStatus.RanToCompletion)
                {
                    _tasks.Dequeue();

                    nextTask = _tasks.FirstOrDefault();
                }

                if (nextTask != null && nextTask.Status == TaskStatus.Created)
                {
                    nextTask.ContinueWith(RunNextTask);
                    nextTask.Start();
                }
            }
        }

        private void HandlePropertyChange(object o, PropertyBagChangedEventArgs e)
        {
            // The ValueManager applies the bag change before the view hears of it, so controls
            // already hold the new value when the view reacts.
            ValueManager.HandleBagPropertyChange(e);
            OnPropertyChange?.Invoke(o, e);
        }

        private void HandleListRowChange(object o, PropertyRowChangedEventArgs e)
        {
            OnListRowChange?.Invoke(o, e);
        }

        private void HandleProcessEvent(object o, ProcessEventArgs e)
        {
            OnCustomProcessEvent?.Invoke(o, e);
        }

        private void HandleRequestDataUpdate(object o, RequestDataUpdateEventArgs e)
        {
            OnRequestDataUpdate?.Invoke(o, e);
        }

        private void HandlePickerContentChange(object o, PickerContentChangeEventArgs e)
        {
            OnPickerContentChange?.Invoke(o, e);
        }

        private void HandleFormStateChange(object o, FormStateChangeEventArgs e)
        {
            // The scanner is enabled only in the Enabled state. The ValueManager re-evaluates
            // controls for the new state before the view is told.
            CurrentFormState = e.State;

            SetScannerState(CurrentFormState == FormState.Enabled);

            ValueManager.EvaluateFormState(CurrentFormState);

            OnFormStateChange?.Invoke(o, e);
        }

        /// <summary>
        /// Allows a page to update itself
        /// </summary>
        private void HandleFormUpdate(object o, FormUpdateEventArgs e)
        {
            // Forwards with this view model as the sender, unlike the other relays, which pass on
            // the process's sender.
            OnFormUpdate?.Invoke(this, e);
        }

        private void HandleFocusChange(object o, FocusEventArgs e)
        {
            OnFocusChange?.Invoke(o, e);
        }

        private void HandleEndListRefresh(object o, EventArgs e)
        {
            OnEndListRefresh?.Invoke(o, e);
        }

        /// <inheritdoc />
        public void UpdateListEditingState(bool editingEnabled)
        {
            // HandleFormChange resets this to false on every form change.
            _listEditingState = editingEnabled;

            OnListEditStateChange?.Invoke(this, new ListEditStateChangeEventArgs(editingEnabled));
        }

        private void HandleProcessFinished()
        {
            // Disables the scanner and detaches the barcode handler without closing it, so
            // SetScannerState can re-enable it later.
            if (_currentScanner != null)
            {
                if (_currentScanner.ScannerEnabled)
                {
                    _currentScanner.ScannerEnabled = false;
                    _currentScanner.BarcodeRead -= GenerateBarcodeEvent;
                }
            }

            var navigator = ServiceRegistry.RequestService<IFormNavigator>();

            navigator?.NavigateToPrevious();
        }

        /// <inheritdoc />
        public void SetScanViewState(bool enabled)
        {
            OnScanViewStateChange?.Invoke(this, new ScanViewStateEventArgs { Enabled = enabled });
        }

        /// <inheritdoc />
        public bool GetScannerState()
        {
            return _currentScanner?.ScannerEnabled ?? false;
        }

        /// <inheritdoc />
        public void SetScannerState(bool enabled)
        {
            // Does nothing without a bound scanner. Removing the handler before adding it keeps
            // exactly one subscription across repeated enable calls, because removing a missing
            // handler has no effect in C#.
            if (_currentScanner == null)
            {
                return;
            }

            _currentScanner.ScannerEnabled = enabled;
            if (enabled)
            {
                _currentScanner.BarcodeRead -= GenerateBarcodeEvent;
                _currentScanner.BarcodeRead += GenerateBarcodeEvent;
            }
            else
            {
                _currentScanner.BarcodeRead -= GenerateBarcodeEvent;
            }
        }

        /// <inheritdoc />
        public IEnumerable<DynamicMenuOption> MenuOptions
        {
            get
            {
                // Computed on each read by merging the global menus into the current page's menu.
                // It requires a current process with a page.
                var processNavigation = ServiceRegistry.RequireService<IConfigurationManager>();
                var currentForm = CurrentProcess.CurrentPage;

                return currentForm.PrepareMenu(processNavigation.GlobalMenus);
            }
        }

        private void RegisterForApplicationUpdates()
        {
            // Runs on every form change and edits the page's own Handlers and MenuOptions lists.
            // Those changes stay on the page object for later visits, which is why each addition
            // is guarded by an identifier check.
            if (CurrentProcess?.CurrentPage == null)
            {
                return;
            }

            if (CurrentProcess.Config == null)
            {
                return;
            }

            // Register for configuration updates in case of app version change
            if (!CurrentProcess.CurrentPage.Handlers.Any(h =>
                h is DynamicFormNotificationHandler &&
                h.ActionInfo != null &&
                h.ActionInfo.Identifier == "CONFIG_UPDATE_ID"))
            {
                // The configuration-update notification is added once per page, identified by
                // CONFIG_UPDATE_ID.
                CurrentProcess.CurrentPage.Handlers.Add(
                    new DynamicFormNotificationHandler
                    {
                        ActionInfo = new DynamicFormAction(ActionType.ProvisioningCurrentApplicationChanged) { Identifier = "CONFIG_UPDATE_ID" },
                        NotificationMessages = SystemMessages.ApplicationUpdatedMessages
                    });
            }

            // Scenario: when the app first launches we need to add a "Change App" menu for the App Selector and Fluid Agent Login

            // All scenarios need this (including invalid config, as this is the recovery page if the app is irrevocably broken)
            if (CurrentProcess.Config.InitialForm && CurrentProcess.IsFirstPage)
            {
                // Only on the first page of an initial form: a Change App menu item, with a
                // CancelApplicationHandler keyed to the same identifier. The app selector itself
                // does not get it.
                if (CurrentProcess.Config.ProcessConfigId != "Default_App_Selector_Process")
                {
                    if (!CurrentProcess.CurrentPage.MenuOptions.Any(m => m.OptionId == "System_Change_App_Menu"))
                    {
                        CurrentProcess.CurrentPage.MenuOptions.Add(new DynamicMenuOption
                        {
                            Labels = SystemMessages.SwitchAppLabels,
                            OptionId = "System_Change_App_Menu"
                        });

                        CurrentProcess.CurrentPage.Handlers.Add(
                            new CancelApplicationHandler
                            {
                                ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                                {
                                    Identifier = "System_Change_App_Menu"
                                }
                            });
                    }
                }

                // Scenario: when the app opens up and begins the provisioning process, but has no way to cancel provisioning
                // this checks whether there's also supposed to be a password to change between 'app development mode' to 'test driver mode'
                // both of these two are not available at the same time.
                if (CurrentProcess.Config.ProcessConfigId != "Default_Provisioning_Process")
                {
                    // This service is used by both the provisioning menu and the update-handler
                    // checks below.
                    var configItem = ServiceRegistry.RequestService<IConfigurationManager>();

                    if (CurrentProcess.Config.ProcessConfigId != "Default_Provisioning_Process")
                    {
                        if (!CurrentProcess.CurrentPage.MenuOptions.Any(m => m.OptionId == "System_Fluid_Agent_Login_Menu"))
                        {
                            // The provisioning menu appears only when the provider allows it. With
                            // a provisioning password set, selecting it pushes the password
                            // process. Otherwise it cancels the application with
                            // ResetToFluidAgentLogin.
                            if (configItem.ConfigurationUpdateProvider.CanShowProvisioning)
                            {
                                CurrentProcess.CurrentPage.MenuOptions.Add(new DynamicMenuOption
                                {
                                    Labels = SystemMessages.ProvisioningLabel,
                                    OptionId = "System_Fluid_Agent_Login_Menu"
                                });

                                if (!string.IsNullOrEmpty(configItem?.DebugSettings?.ProvisioningPassword))
                                {
                                    CurrentProcess.CurrentPage.Handlers.Add(
                                    new PushProcessActionHandler
                                    {
                                        ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                                        {
                                            Identifier = "System_Fluid_Agent_Login_Menu"
                                        },
                                        ProcessId = "Default_Provisioning_Password_Process"
                                    });
                                }
                                else
                                {
                                    CurrentProcess.CurrentPage.Handlers.Add(
                                        new CancelApplicationHandler
                                        {
                                            ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect)
                                            {
                                                Identifier = "System_Fluid_Agent_Login_Menu"
                                            },
                                            ResetToFluidAgentLogin = true
                                        });
                                }
                            }
                        }
                    }

                    // Scenario: when the app opens up and begins the provisioning process, but has no way to force an update of the app
                    // (noting this is redundant for the App Selector, which already has update functionality)
                    if (!configItem.ConfigurationUpdateProvider.HasConfigurationUpdateHandler(CurrentProcess.CurrentPage.Handlers))
                    {
                        // The provider's update handlers are added only when the page has none of
                        // its own.
                        CurrentProcess.CurrentPage.Handlers.AddRange(configItem.ConfigurationUpdateProvider.UpdateHandlers);
                    }
                }
            }
        }

        /// <summary>
        /// Hook to handle changes to the form's state for the developer after its been populated (and prior to the pre and post load events)
        /// </summary>
        protected virtual async Task<bool> HandleFormChange()
        {
            // Snapshotted so that a push or pop during the awaits below does not change which
            // process this run works on. It returns false only when there is no page.
            var theCurrentProcess = CurrentProcess;

            if (theCurrentProcess?.CurrentPage == null)
            {
                return false;
            }

            // Timed handlers still pending on this process are cancelled before the page's load
            // runs.
            theCurrentProcess.CancelTimedHandlers();

            if (_listEditingState)
            {
                UpdateListEditingState(false);
            }

            // The queue is reset only when the page id actually changes. Re-entering the same page
            // keeps queued actions. When this runs inside a queued action, that action's own token
            // is cancelled too.
            if (_currentPageId != theCurrentProcess.CurrentPage.PageId)
            {
                ResetTaskQueue();

                _currentPageId = CurrentProcess.CurrentPage.PageId;

                WriteLogEntry("Navigation: Form changed to {0} ({1})", _currentPageId, CurrentProcess.ProcessId);
            }

            // System menus and handlers are added before PageLoad, so the page's handlers can
            // already see them.
            RegisterForApplicationUpdates();

            // Force a debug menu if its indicated
            if (theCurrentProcess.CurrentPage.Handlers != null && theCurrentProcess.CurrentPage.MenuOptions != null)
            {
                // The debug menu is added once, detected by its handler identifier. Any exception
                // while adding it is swallowed.
                if (theCurrentProcess.CurrentPage.ShowDebugMenu)
                {
                    try
                    {
                        if (!theCurrentProcess.CurrentPage.Handlers.Any(h => h.ActionInfo != null && h.ActionInfo.ActionType == ActionType.MenuItemSelect && h.ActionInfo.Identifier == "Default_Debug_Menu_Identifier"))
                        {
                            theCurrentProcess.CurrentPage.Handlers.Add(new PushProcessActionHandler
                            {
                                ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Menu_Identifier" },
                                ProcessId = "Default_Debug_Process"
                            });

                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                    new DynamicMenuOption
                                    {
                                        OptionId = "Default_Debug_Menu_Identifier",
                                        Labels = SystemMessages.AboutLabel
                                    });
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Adds a profiler group and five child items with handlers keyed by identifier.
                // The guard checks only the Start handler, so the whole set is added once per
                // page.
                var profilerManager = ServiceRegistry.RequestService<ProfilerManager>();

                if (profilerManager != null)
                {
                    if (profilerManager.IsEnabled)
                    {
                        if (!theCurrentProcess.CurrentPage.Handlers.Any(h => h.ActionInfo != null && h.ActionInfo.ActionType == ActionType.MenuItemSelect && h.ActionInfo.Identifier == "Default_Debug_Profiler_Start_Menu"))
                        {
                            // Setup group
                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                new DynamicMenuOption
                                {
                                    OptionId = "Default_Debug_Profiler_Menu",
                                    Labels = AppMessages.ProfilerLabel,
                                    IsParent = true
                                });

                            // Start
                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                new DynamicMenuOption
                                {
                                    OptionId = "Default_Debug_Profiler_Start_Menu",
                                    Labels = AppMessages.StartProfilingLabel,
                                    ParentItem = "Default_Debug_Profiler_Menu"
                                });

                            // Stop
                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                new DynamicMenuOption
                                {
                                    OptionId = "Default_Debug_Profiler_Stop_Menu",
                                    Labels = AppMessages.StopProfilingLabel,
                                    ParentItem = "Default_Debug_Profiler_Menu"
                                });

                            // View
                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                new DynamicMenuOption
                                {
                                    OptionId = "Default_Debug_Profiler_View_Menu",
                                    Labels = AppMessages.ViewProfilingLabel,
                                    ParentItem = "Default_Debug_Profiler_Menu"
                                });

                            // Dump
                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                new DynamicMenuOption
                                {
                                    OptionId = "Default_Debug_Profiler_Dump_Menu",
                                    Labels = AppMessages.DumpProfilingLabel,
                                    ParentItem = "Default_Debug_Profiler_Menu"
                                });

                            // Clear
                            theCurrentProcess.CurrentPage.MenuOptions.Add(
                                new DynamicMenuOption
                                {
                                    OptionId = "Default_Debug_Profiler_Clear_Menu",
                                    Labels = AppMessages.ClearProfilingLabel,
                                    ParentItem = "Default_Debug_Profiler_Menu"
                                });

                            // Start
                            theCurrentProcess.CurrentPage.Handlers.Add(
                                new StartProfilingHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Profiler_Start_Menu" }
                                });

                            // Stop
                            theCurrentProcess.CurrentPage.Handlers.Add(
                                new StopProfilingHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Profiler_Stop_Menu" }
                                });

                            // View
                            theCurrentProcess.CurrentPage.Handlers.Add(
                                new StopProfilingHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Profiler_View_Menu" }
                                });

                            theCurrentProcess.CurrentPage.Handlers.Add(
                                new PushProcessActionHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Profiler_View_Menu" },
                                    ProcessId = "Default_Debug_Profiler_View_Process"
                                });

                            // Dump
                            theCurrentProcess.CurrentPage.Handlers.Add(
                                new DumpProfilingHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Profiler_Dump_Menu" }
                                });

                            // Clear
                            theCurrentProcess.CurrentPage.Handlers.Add(
                                new ClearProfilingHandler
                                {
                                    ActionInfo = new DynamicFormAction(ActionType.MenuItemSelect) { Identifier = "Default_Debug_Profiler_Clear_Menu" }
                                });
                        }
                    }
                }
            }

            // Raised with null arguments before the controls are reset and rebound for the new
            // page.
            OnPageDestroyed?.Invoke(this, null);

            // Apply locale info
            theCurrentProcess.ResetControls(true);

            // Reassociate the set of visible controls to the properties - a rebind
            ValueManager?.AssociateProcess(theCurrentProcess);

            // ** Default the form state to 'Enabled' if we arent informed by the dynamic form
            CurrentFormState = FormState.Enabled;

            // PageLoad runs with the current queue token. A null result ends the change early,
            // with no OnFormChange and no PostLoad.
            if (_taskQueueCancellationToken != null)
            {
                // ** Run the 'on load'
                var loadResult = await theCurrentProcess.ProcessEvent(new DynamicFormAction { ActionType = ActionType.PageLoad }, _taskQueueCancellationToken.Token);

                if (loadResult == null)
                {
                    return true;
                }

                // A load handler can cancel or complete the process before it is shown. The
                // process pops itself, using Data as the destination, and the view never sees this
                // page.
                if (loadResult.Result == HandlerResults.ProcessCanceled)
                {
                    WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, ProcessActionType.ProcessCanceled);
                    await theCurrentProcess.PopProcess(ProcessActionType.ProcessCanceled, loadResult.Data as string);
                    return true;
                }
                else if (loadResult.Result == HandlerResults.ProcessComplete)
                {
                    WriteLogEntry("Navigation: Process {0} exiting with result {1}", CurrentProcess.ProcessId, ProcessActionType.ProcessCompleted);

                    await theCurrentProcess.PopProcess(ProcessActionType.ProcessCompleted, loadResult.Data as string);
                    return true;
                }
                // Branch means the load handler has navigated elsewhere, so this page is not
                // announced to the view.
                if (loadResult.Result == HandlerResults.Branch)
                {
                    return true;
                }
            }

            // The scanner follows the page's ScanEnabled flag once loading has succeeded.
            if (_currentScanner != null)
            {
                SetScannerState(theCurrentProcess.CurrentPage.ScanEnabled);
            }

            // ** Notify the view that the form has changed (for UI updates etc)
            OnFormChange?.Invoke(this, EventArgs.Empty);

            // PostLoad runs on the thread pool after a 50 ms delay and is awaited, so
            // HandleFormChange finishes only after PostLoad. The token is read after the delay, so
            // a page change during the delay passes the new token.
            await Task.Run(async () =>
            {
                if (_taskQueueCancellationToken != null)
                {
                    // Allow for any navigation activity to complete prior to post load processing
                    await Task.Delay(50);

                    await theCurrentProcess.ProcessEvent(new DynamicFormAction { ActionType = ActionType.PostLoad }, _taskQueueCancellationToken.Token);

                    if (theCurrentProcess.CurrentPage != null)
                    {
                        // Skipped if the process has no page after PostLoad.
                        PostLoadComplete(theCurrentProcess.CurrentPage.PageId);
                    }
                }
            });

            return true;
        }

        /// <summary>
        /// Hook for completion after post load event, map to "webapp completed" function
        /// </summary>
        /// <param name="pageId">The page id</param>
        public virtual void PostLoadComplete(string pageId)
        {
            // After a completion pop, the first PostLoad that follows runs the navigator clean-up
            // once.
            if (_processCompleted)
            {
                ServiceRegistry.RequestService<IFormNavigator>()?.CleanUp();

                _processCompleted = false;
            }
        }

        /// <summary>
        /// Hook for completion after process complete, map to "webapp completed" function
        /// </summary>
        /// <param name="processId">The process id</param>
        public virtual void ProcessComplete(string processId)
        {
        }

        private void GenerateBarcodeEvent(object sender, BarcodeReadEventArgs e)
        {
            // Scanner event handler. The barcode is logged only when barcode logging is on.
            if (LogAreaHelper.ShouldLog(LogAreas.Barcoding))
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Information, "Barcoding: Inbuilt scanner captured barcode: " + e.Barcode);
            }

            // Queue mode hands the scan to BarcodeScanManager. Otherwise the scan becomes a
            // UserInterface BarcodeScanned action, which passes the one-UI-action gate but is
            // dropped while ControlUIHandlers(true) is in effect.
            if (_useScanQueue)
            {
                var scanManager = ServiceRegistry.RequestService<BarcodeScanManager>();

                scanManager?.RegisterScan(e);
            }
            else
            {
                ProcessEvent(new DynamicFormAction
                {
                    ActionSource = ActionSource.UserInterface,
                    ActionType = ActionType.BarcodeScanned,
                    Data = new BarcodeData(e.Barcode) { ScanType = ScanType.Scanned }
                });
            }
        }

        /// <inheritdoc />
        public DynamicListFilter GetActiveFilter()
        {
            // Returns null when the page state has no ActiveFilter entry or the entry is not a
            // DynamicListFilter.
            if (CurrentProcess != null && CurrentProcess.CurrentPageState.ContainsKey("ActiveFilter"))
            {
                return CurrentProcess.CurrentPageState["ActiveFilter"] as DynamicListFilter;
            }

            return null;
        }

        /// <inheritdoc />
        public void GenerateBarcodeEvent(string barcode)
        {
            // Leaves ActionSource at whatever DynamicFormAction defaults to, unlike the scanner
            // handler, which marks it UserInterface.
            ProcessEvent(new DynamicFormAction
            {
                ActionType = ActionType.BarcodeScanned,
                Data = new BarcodeData(barcode) { ScanType = ScanType.Scanned }
            });
        }

        /// <inheritdoc />
        public bool IsFirstPage => CurrentProcess != null && CurrentProcess.IsFirstPage && _procesStack.Count == 1;

        private void ResetTaskQueue()
        {
            // The old source is cancelled before it is replaced, so work already holding its token
            // sees the cancellation. Pending tasks are discarded, and later actions get a fresh
            // token.
            _taskQueueCancellationToken.Cancel();
            lock (_tasks)
            {
                _tasks.Clear();
            }

            _taskQueueCancellationToken = new CancellationTokenSource();
            // Cleared because the outstanding UI action has been cancelled and its finally block
            // may come too late for the next page.
            _isProcessingUI = false;
        }

        private void HandleAuthenticationFailure(object sender, AuthenticationFailedEventArgs e)
        {
            // The queue is locked and emptied first, then AuthenticationFailed is queued, the only
            // action the lock lets through. It stays locked until SetQueueTaskLockState(false),
            // for example from ReturnToProcess.
            SetQueueTaskLockState(true);

            ResetTaskQueue();

            ProcessEvent(new DynamicFormAction(ActionType.AuthenticationFailed) { Data = e.ErrorMessage });
        }

        private void HandleAuthenticationSuccess(object sender, EventArgs e)
        {
            // Goes through the normal gates, so it is dropped while the queue is locked after a
            // failure.
            ProcessEvent(new DynamicFormAction(ActionType.AuthenticationSuccess));
        }

        /// <inheritdoc />
        public bool IsControlVisible(string controlName)
        {
            return ValueManager.IsControlVisible(controlName);
        }

        /// <inheritdoc />
        public void SetLoadingState(bool isLoading)
        {
            OnLoading?.Invoke(this, new LoadingEventArgs { IsLoading = isLoading });
        }

        /// <inheritdoc />
        public void CheckThemeChange()
        {
            OnThemeChange?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public void LocaleChange()
        {
            OnLocaleChange?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public void SetQueueTaskLockState(bool locked)
        {
            _queueTaskLocked = locked;
        }

        private void WriteLogEntry(string message, params object[] parameters)
        {
            // Written only when navigation logging is on. Logging exceptions are swallowed so that
            // a logging failure cannot break navigation.
            if (LogAreaHelper.ShouldLog(LogAreas.Navigation))
            {
                try
                {
                    ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Information, message, parameters);
                }
                catch
                {
                }
            }
        }

        /// <inheritdoc />
        public void RegisterSandbox(SandboxContext context)
        {
            lock (_sandboxLock)
            {
                // A context with an existing name replaces the earlier one.
                _sandboxes[context.Name] = context;
            }
        }

        /// <inheritdoc />
        public void UnregisterSandbox(string name)
        {
            lock (_sandboxLock)
            {
                // Removing a name that is not registered has no effect.
                _sandboxes.Remove(name);
            }
        }

        /// <inheritdoc />
        public PropertyBag GetSandboxPropertyBag(string name)
        {
            PropertyBag bag = null;

            lock (_sandboxLock)
            {
                // Returns null when no sandbox has this name or its context is null.
                if (_sandboxes.TryGetValue(name, out SandboxContext context))
                {
                    bag = context?.Process.PropertyBag;
                }
            }

            return bag;
        }
    }
}
