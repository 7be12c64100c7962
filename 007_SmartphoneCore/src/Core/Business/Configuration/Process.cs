using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.GeneralHandlers;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    ///     Runtime class for representing a running Process. This remains in session memory for the entire sequence and governs the overall operation
    /// </summary>
    public class Process : IProcess, IProcessBase
    {
        private int _currentPageIndex;
        private readonly Stack<DynamicPage> _navigationStack;
        private Dictionary<string, object> _currentPageState;
        private DynamicProcess _processDetails;

        private List<IValueControl> _currentControls;
        private Dictionary<ActionType, List<IDynamicFormActionHandler>> _currentHandlers;

        public DynamicProcess ProcessDetails
        {
            get
            {
                return _processDetails;
            }
        }

        /// <summary>
        /// When beginning a new process, this is the control/answer that will matched against a branch scenario or 
        /// the results property on a return/halt process.
        /// </summary>
        public HandlerResults DestinationResult { get; set; } = HandlerResults.Continue;

        /// <summary>
        /// Raised when a new form is created through process state change or backward movement
        /// </summary>
        public event EventHandler<PageChangeEventArgs> OnFormChange;
        /// <summary>
        /// Raised when any bound property's value is changed
        /// </summary>
        public event EventHandler<PropertyBagChangedEventArgs> OnPropertyChange
        {
            add
            {
                PropertyBag.OnPropertyChange += value;
            }
            remove
            {
                PropertyBag.OnPropertyChange -= value;
            }
        }
        /// <summary>
        /// Raised when a list-source array is modified in some way (rows added, removed, moved etc.)
        /// </summary>
        public event EventHandler<PropertyRowChangedEventArgs> OnListRowChange
        {
            add
            {
                PropertyBag.OnListRowChange += value;
            }
            remove
            {
                PropertyBag.OnListRowChange -= value;
            }
        }
        /// <summary>
        /// Raised when a form refresh is desired.
        /// </summary>
        public event EventHandler<FormStateChangeEventArgs> OnFormStateChange;
        /// <summary>
        /// Raised when some aspect of the underlying form is to be updated such as the title or the action buttons
        /// </summary>
        public event EventHandler<FormUpdateEventArgs> OnFormUpdate;

        /// <summary>
        /// Raised when a process event occurs, such as certain module actions
        /// </summary>
        public event EventHandler<ProcessEventArgs> OnProcessEvent;

        /// <summary>
        /// Raised for external operations to tell the form to move data out of its bindings and back to the source (useful for refreshes and such)
        /// </summary>
        public event EventHandler<RequestDataUpdateEventArgs> OnRequestDataUpdate;

        /// <summary>
        /// Raised by handlers to indicate a picker's list maybe changed
        /// </summary>
        public event EventHandler<PickerContentChangeEventArgs> OnPickerContentChange;

        /// <summary>
        /// Initializes a new process from the associated configuration
        /// </summary>
        /// <param name="config">Process configuration</param>
        public Process(DynamicProcessConfig config)
            : this(config, null)
        {
        }

        /// <summary>
        /// Initializes a new process from the associated configuration. Includes an 
        /// initial JSON data object that is used to prepopulate the dynamic property bag
        /// </summary>
        /// <param name="config">Process configuration</param>
        /// <param name="obj">Initial JSON object for populating properties</param>
        /// <param name="process">Process info</param>
        /// <param name="generatedProperties"> Dynamically generated properties</param>
        public Process(DynamicProcessConfig config, JObject obj, DynamicProcess process = null, IEnumerable<Tuple<string, object>> generatedProperties = null)
        {
            Config = config;
            _navigationStack = new Stack<DynamicPage>();
            PropertyBag = new PropertyBag();

            if (obj != null) {
                Object = obj;
                PropertyBag.Populate(obj, EvaluationContext.Create(this));
            }

            DynamicPage firstPage = null;

            if (process == null && Config != null)
                process = Config.Processes.FirstOrDefault();

           
            DynamicPage currentPage;
            if (generatedProperties != null) { 
                foreach (var prop in generatedProperties) {
                    PropertyBag.AddOriginalProperty(prop.Item1, prop.Item2, process?.ResetPropertiesOnCancel ?? false);
                }
            }

            if (process != null)
                firstPage = Config.Pages.FirstOrDefault(p => p.PageId == process.DestinationPageId);

            _processDetails = process;
            if (_processDetails != null)
                ProcessId = _processDetails.ProcessId;


            // Find the first page - this could be changed by process.DestinationPageId
            firstPage = firstPage ?? config.Pages.First();

            _currentPageIndex = Config.Pages.IndexOf(firstPage) - 1;

            currentPage = FindNextPageToDisplay();
            if (currentPage == null) 
                  return; 


            // Push the starting page
            _navigationStack.Push(currentPage);
            PropertyBag.PreparePage(CurrentPage, EvaluationContext.Create(this));
        }


        /// <summary>
        /// Link to the shared instance
        /// </summary>
        public DynamicFormViewModelShared ParentViewModel { get; set; }

        /// <summary>
        /// Contains the Property Bag for the entire process
        /// </summary>
        public PropertyBag PropertyBag { get; private set; }

        /// <summary>
        /// Configuration currently governing this process
        /// </summary>
        public DynamicProcessConfig Config { get; private set; }

        /// <summary>
        /// Underlying main JSON object containing data
        /// </summary>
        public JObject Object { get; private set; }

        public string ProcessId { get; set; }
        /// <summary>
        /// True if the process was initiated, meaning at least a pageload was called
        /// </summary>
        public bool IsStarted { get; private set;  }

        public void SubmitUpdatedObject(JObject obj)
        {
           Object = obj;
        }

        public void ResetConfig()
        {
            var config = ConfigurationManager.GetProcessConfig(ProcessId);
            if (config != null)
            {
                Config = config;
                var newStack = _navigationStack.Reverse().ToList();
                _navigationStack.Clear();
                foreach (var p in newStack)
                {
                    var pageRefresh = Config.Pages.FirstOrDefault(cp => cp.PageId == p.PageId);
                    _navigationStack.Push(pageRefresh);
                }
            }
        }


        public void ResetControls(bool resetHandlers = true)
        {
            _currentControls = null;
            if (resetHandlers)
                _currentHandlers = null;
        }

        public DynamicPage CurrentPage
        {
            get
            {
                try
                {
                    if (_navigationStack.Count > 0)
                        return _navigationStack?.Peek();
                    else
                        return null;
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }

        public bool IsLastPage
        {
            get
            {
                if (_currentPageIndex == Config.Pages.Count - 1)
                    return true;

                if (CurrentPage.Handlers == null)
                    return false;

                return CurrentPage.Handlers.OfType<ProcessCompleteActionHandler>().Any(c => c.ActionInfo.ActionType == ActionType.NavigateNext );

            }   
        }

        public bool IsFirstPage
        {
            get
            {
                if (_currentPageIndex == 0)
                    return true;

                return false;
            }
        }





        public Dictionary<string, object> CurrentPageState
        {
            get
            {
                if (_currentPageState == null)
                {
                    _currentPageState = new Dictionary<string, object>();
                }
                return _currentPageState;
            }
        }

        List<IValueControl> GetCurrentPageControlList(OrientationMode mode = OrientationMode.Agnostic)
        {
            if (_currentControls == null)
            {
                if (CurrentPage.PageLayout != null)
                    _currentControls = CurrentPage.PageLayout.GetControlSet();
                else
                {
                    _currentControls = CurrentPage.Controls.Where(c => c.ControlType != DynamicControlType.DynamicSet
                        && (c.OrientationMode == OrientationMode.Agnostic || c.OrientationMode == 0 || c.OrientationMode == mode ))
                        .Cast<IValueControl>().ToList();
                }

                // Check arrays for sets
                var db = ServiceRegistry.RequestService<IDatabase>();
                if (db != null)
                {
                    var sets = CurrentPage.Controls.Where(c => c.ControlType == DynamicControlType.DynamicSet).Cast<DynamicSetControl>().ToList();
                    DynamicSetControl prevSetControl = null;
                    List<SetInfo> sourceInfos = new List<SetInfo>();
                    foreach (var s in sets) {
                        if (prevSetControl == null || s.ColumnIndex == 0)
                            s.SetId = Guid.NewGuid();
                        else s.SetId = prevSetControl.SetId;
                        JArray arr = null;
                        if (!string.IsNullOrEmpty(s.DynamicEntityName))
                            arr = db.GetAllJson(s.DynamicEntityName, s.DynamicDataCondition, s.DynamicDataSorts);
                        else if (!string.IsNullOrEmpty(s.DynamicSourcePropertyName))
                            arr = PropertyBag[s.DynamicSourcePropertyName] as JArray;
                        prevSetControl = s;
                        sourceInfos.Add(new SetInfo() { SetConfig = s,
                            Source = arr ?? new JArray()
                            } );
                    }

                    var setsIndices = sourceInfos.OrderBy(s => s.SetConfig.ColumnIndex).GroupBy(s => s.SetConfig.SetId);

                    foreach (var setIndex in setsIndices) {
                        List<DynamicControl> dynamicControls = new List<DynamicControl>();
                        int i = 0;
                        while (setIndex.Any(s => i < s.Source.Count)) {
                            foreach (var source in setIndex) {
                                if (i < source.Source.Count) {
                                    var control = CreateControlForSet(source.SetConfig, source.Source[i]);
                                    if (control != null)
                                        dynamicControls.Add(control);
                                }
                            }
                            i++;
                        }
                        var next = CurrentPage.Controls.Skip(CurrentPage.Controls.IndexOf(setIndex.FirstOrDefault().SetConfig) + 1).FirstOrDefault(c => _currentControls.Contains(c));
                        _currentControls.InsertRange(next == null ? _currentControls.Count : _currentControls.IndexOf(next), dynamicControls);
                    }
                }
            }
            return _currentControls;
        }


       


        private DynamicControl CreateControlForSet(DynamicSetControl setControl,  JToken item)
        {
            DynamicControl control = setControl.GetControlInstance();

            if (!string.IsNullOrEmpty(setControl.MetadataProperty))
            {
                var name = $"BBRES|{setControl.MetadataProperty}|{setControl.DynamicIdProperty}|{item.Value<string>(setControl.DynamicIdProperty)}";
                if (control is IControlHost)
                {
                    var cont = ((IControlHost)control).InnerControls.FirstOrDefault();
                    if (cont != null)
                        cont.ControlName = name;

                }
                control.ControlName = name;
                control.MetadataProperty = name;
                control.VisibilityCondition = setControl.VisibilityCondition;
                var metaData = new PropertyMetadata()
                {
                    PropertyName = name,
                    PropertyType = MetadataType.String,
                    Validator = setControl.Validator,
                    SubType = setControl.SubType
                };
                ServiceRegistry.RequestService<IConfigurationManager>().AddProperty(metaData);
                object initialValue = null;
                if (setControl.DynamicSourceInitialValueProperty != null)
                {
                    var value = EvaluationContext.Create(this).GetValue(setControl.DynamicSourceInitialValueProperty, item);
                    if (value != null)
                        initialValue = value.ToString();
                }
                if (initialValue == null && setControl.DynamicSourceDefaultValue != null)
                    initialValue = setControl.DynamicSourceDefaultValue;

                PropertyBag.UpdateBag(control.ControlName, metaData.PropertyName, initialValue ?? string.Empty);
            }
            else
            {
                var name = $"BBRES|{setControl.DynamicIdProperty}|{item.Value<string>(setControl.DynamicIdProperty)}";
                control.ControlName = name;
                if (control is IControlHost)
                {
                    var cont = ((IControlHost)control).InnerControls.FirstOrDefault();
                    if (cont != null)
                        cont.ControlName = name;
                }
            }

         
            
            if (setControl.ActionTemplate != null)
            {
                if (_currentHandlers == null)
                {
                    GetHandlers();
                }
                _currentHandlers.TryGetValue(setControl.ActionTemplate.ActionType, out var handlerList);
                if (handlerList == null)
                {
                    handlerList = new List<IDynamicFormActionHandler>();
                }
                _currentHandlers[setControl.ActionTemplate.ActionType] = handlerList;
                if (!handlerList.Any(h => h.ActionInfo.Identifier == control.ControlName))
                {
                    handlerList.Add(new GenerateCustomActionHandler()
                    {
                        ActionInfo = new DynamicFormAction(setControl.ActionTemplate.ActionType)
                        {
                            Identifier = control.ControlName,
                            Data = item
                        },
                        CustomActionName = setControl.CustomActionName
                    });
                }
            }

            // set button text
            if (control is DynamicButtonStripControl)
            {
                var innerControl = ((IControlHost)control).InnerControls.FirstOrDefault() as DynamicButtonControl;
                if (innerControl != null)
                {
                    innerControl.VectorText = item.Value<string>(setControl.DynamicDescriptionProperty);
                }
            }
            else if (control is DynamicButtonControl btncontrol && ((DynamicButtonControl)btncontrol).VectorGraphics)
            {
                btncontrol.VectorText = item.Value<string>(setControl.DynamicDescriptionProperty);
            }
            else
            {
                control.Labels.Add(new DynamicControlLabel() { LCID = "*", LabelText = item.Value<string>(setControl.DynamicDescriptionProperty) });
            }
            return control;
        }

        public IEnumerable<IValueControl> FullControlSet(OrientationMode mode = OrientationMode.Agnostic)
        {
            if (CurrentPage != null)
                return GetCurrentPageControlList(mode);
            return new List<IValueControl>();
        }

        public IEnumerable<IValueControl> VisibleControlSet(OrientationMode mode = OrientationMode.Agnostic)
        {
            var context = EvaluationContext.Create(this);
            return FullControlSet(mode).Where(c => c.VisibilityCondition == null || context.Evaluate(c.VisibilityCondition));
        }

        public string PageTitle
        {
            get
            {
                if (CurrentPage == null)
                    return string.Empty;
                return CurrentPage.GetTitle();

            }
        }

        /// <summary>
        ///     Move to the previous screen in the sequence. If this goes beyond the first screen, the process is cancelled and
        ///     the parent's "cancel" event is notified
        /// </summary>
        public async Task<HandlerResult> MoveBack()
        {
            DynamicPage originalPage = CurrentPage;

            // This is the first part of going to the next page - we are going to handle custom stuff before the actual moveNext
            var handlerResults = await ProcessEvent(new DynamicFormAction() { ActionType = ActionType.NavigateBack }, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken());
            if (handlerResults.Result == HandlerResults.Halt || handlerResults.Result == HandlerResults.ExitApplication)
                return handlerResults;   // handler said stop everything

            PropertyBag.ClearPage(originalPage);


            _currentPageState = null;

            // Stop timer
            CancelTimedHandlers();

            // Cleanup before the move
            HandlePageChange();

            // Branch execution?
            if (handlerResults.Result == HandlerResults.Branch)
                return handlerResults;

            if (_navigationStack.Count > 1)
            {
                if (handlerResults.Result == HandlerResults.ProcessCanceled)
                {
                    _navigationStack.Clear();
                    return handlerResults;
                }

                // Pop and peek to see if our current top page has a condition - if it does, it was an embedded page that we need to skip over
                _navigationStack.Pop();
                while (_navigationStack.Any())
                {
                    var cond = _navigationStack.Peek().Condition;
                    if (cond == null)
                        break;
                    if (EvaluationContext.Create(this).Evaluate(cond))
                        break;

                    // keep popping until there isn't a condition or it resolves to true
                    _navigationStack.Pop();
                    continue;
                }

                if (!_navigationStack.Any())
                {
                    return new HandlerResult(HandlerResults.ProcessCanceled);
                }

                _currentPageIndex = Config.Pages.IndexOf(_navigationStack.Peek());
                return new HandlerResult(HandlerResults.Continue);
            }
            else
            {
                return new HandlerResult(HandlerResults.ProcessCanceled);
            }
        }

        /// <summary>
        ///     Called from the ViewModel to process the local property bag, call it valid, and move it to the next screen in the sequence
        /// </summary>
        public Task<HandlerResult> MoveNext()
        {
            return MoveNext(false);
        }

        public async Task<HandlerResult> MoveNext(bool ignoreHandlers)
        {
            DynamicPage originalPage = CurrentPage;

            HandlerResult handlerResults = new HandlerResult( HandlerResults.Continue );
            // This is the first part of going to the next page - we are going to handle custom stuff before the actual moveNext
            if (!ignoreHandlers)
            {
                 handlerResults = await ProcessEvent(new DynamicFormAction() { ActionType = ActionType.NavigateNext }, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken());
            }
            if (handlerResults.Result == HandlerResults.Halt)
                return handlerResults;   // handler said stop everything

            // Has the user already pressed Submit
            originalPage.Submitted = true;

            // Clear the old page look
            _currentPageState = null;

            // Cleanup before the move
            HandlePageChange();

            if (handlerResults.Result == HandlerResults.ProcessComplete)
                return handlerResults;   // handler said stop everything, we're done

            // Branch execution?
            if (handlerResults.Result == HandlerResults.Branch)
                return handlerResults;

            var nextPage = FindNextPageToDisplay();
            if (nextPage == null)
            {
                // If form is filled out, this will complete the process and provide no form
                return new HandlerResult(HandlerResults.ProcessComplete);
            }

            _navigationStack.Push(nextPage);
            PropertyBag.PreparePage(CurrentPage, EvaluationContext.Create(this));
            return new HandlerResult(HandlerResults.Continue);
        }

        private DynamicPage FindNextPageToDisplay()
        {
            do
            {
                // Find the next one in the list - if it is the end of the list then we are complete
                _currentPageIndex++;

                if (_currentPageIndex >= Config.Pages.Count)
                {
                    return null;
                }

                // Is there a condition? and if so does it evaluate to true - if not, keep going forward
                if (Config.Pages[_currentPageIndex].Condition == null)
                    break;
                if (EvaluationContext.Create(this).Evaluate(Config.Pages[_currentPageIndex].Condition))
                    break;
            } while (true);

            return Config.Pages[_currentPageIndex];
        }


        private IConfigurationManager ConfigurationManager
        {
            get
            {
                return ServiceRegistry.RequestService<IConfigurationManager>();
            }
        }

        public List<IDynamicFormActionHandler> GetCurrentHandlerSet()
        {
            return _currentHandlers?.SelectMany(x => x.Value).ToList();
        }

        private Dictionary<ActionType, List<IDynamicFormActionHandler>> GetHandlers()
        {
            if (_currentHandlers == null)
            {
                // first get the list of handlers for this action...some from the configuration and some generic handlers
                var globalHandlers = ConfigurationManager?.GlobalHandlers ?? Enumerable.Empty<IDynamicFormActionHandler>();
                var pageHandlers = CurrentPage?.Handlers;

                _currentHandlers = globalHandlers.Concat(pageHandlers ?? Enumerable.Empty<IDynamicFormActionHandler>())
                    .Where(h => h.ActionInfo != null)
                    .GroupBy(h => h.ActionInfo.ActionType)
                    .ToDictionary(g => g.Key, g => g.ToList());
            }
            return _currentHandlers;
        }

        private IEnumerable<IDynamicFormActionHandler> GetTimedHandlers()
        {
            if (!GetHandlers().TryGetValue(ActionType.Timer, out var list))
                return Enumerable.Empty<IDynamicFormActionHandler>();
            return list;
        }

        private CancellationTokenSource _timedHandlerCancellationTokenSource;

        private async void RunTimedTask(IDynamicFormActionHandler handler)
        {
            if (handler != null && _timedHandlerCancellationTokenSource != null)
            {
                await ProcessEvent(new DynamicFormAction(ActionType.Timer)
                {
                    Identifier = handler.ActionInfo.Identifier
                }, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken());
                SetTimedHandler(handler);
            }
        }

        private void SetTimedHandler(IDynamicFormActionHandler handler)
        {
            try
            {
                if (_timedHandlerCancellationTokenSource != null && handler != null)
                {
                    Task.Delay(handler.ActionInfo is DynamicFormTimerAction
                       ? ((DynamicFormTimerAction)handler.ActionInfo).PollTimeInSeconds * 1000 : 300 /* 5 minutes*/ * 1000,
                                      _timedHandlerCancellationTokenSource.Token).ContinueWith((task) => RunTimedTask(handler), _timedHandlerCancellationTokenSource.Token);
                }
            }
            catch (Exception)
            {
                // ignore op canceled exceptions
            }
        }

        /// <summary>
        ///     Processes an action and runs the associated handler registered for the particular action type.  Not used for
        ///     process level behaviors, use the ProcessEvent(ProcessAction) for those.
        ///     Will return ProcessComplete if a handler explicitly requests it (ActionComplete) which halts processing and navigates away.
        /// </summary>
        /// <param name="action">Action instance to process</param>
        /// <param name="existingProfilerRun"> Can be null. Uses the existing Profiler Run if one is supplied.</param>
        public virtual async Task<HandlerResult> ProcessEvent(DynamicFormAction action, Guid? existingProfilerRun = null)
        {
            return await ProcessEvent(action, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken(), existingProfilerRun);
        }

        public DynamicPage FindPage(string pageId)
        {
            return Config.Pages.FirstOrDefault(p => p.PageId == pageId);
        }

        /// <summary>
        ///     Processes an action and runs the associated handler registered for the particular action type.  Not used for
        ///     process level behaviors, use the ProcessEvent(ProcessAction) for those.
        ///     Will return ProcessComplete if a handler explicitly requests it (ActionComplete) which halts processing and navigates away.
        /// </summary>
        /// <param name="action">Action instance to process</param>
        /// <param name="ct">Task cancellation token</param>
        /// <param name="existingProfilerRun"> Can be null. Uses the existing Profiler Run if one is supplied.</param>
        public virtual async Task<HandlerResult> ProcessEvent(DynamicFormAction action, CancellationToken ct, Guid? existingProfilerRun = null)
        {
            var pm = ServiceRegistry.RequestService<ProfilerManager>();
            Guid? run = null;

            if (existingProfilerRun.HasValue)
            {
                run = existingProfilerRun;
            }
            else if (pm.IsEnabled && pm.IsProfiling)
            {
                run = pm.StartRun(ParentViewModel, action);
            }
            if (action.ActionType == ActionType.PageLoad)
            {
                var timedHandlers = GetTimedHandlers()?.ToList();
                if (timedHandlers != null && timedHandlers.Any())
                {
                    CancelTimedHandlers();
                    _timedHandlerCancellationTokenSource = new CancellationTokenSource();
                    foreach (var handler in timedHandlers)
                    {
                        SetTimedHandler(handler);
                    }
                }
            }
            var handlers = GetHandlers();
            if (handlers == null || handlers.Count == 0)
            {
                // nothing to do
                return new HandlerResult(HandlerResults.Continue);
            }

            // do the script/message actions, even if they fail since the navigation event
            // is probably trying to check conditions as well...the caller will check the HandlerResults status
            // if we need to stop processing
            var result = new HandlerResult(HandlerResults.Continue);
            handlers.TryGetValue(action.ActionType, out var handlerList);


            // get the particular handlers we'll be invoking
            var orderedHandlers = (handlerList ?? Enumerable.Empty<IDynamicFormActionHandler>()).Where(h => h.CanHandle(action)).ToList();

            var finallyHandlers = orderedHandlers.Where(h => h.IsFinallyHandler).ToList();

            // rest of the handlers will be invoked below, but this is used for evaluation and setup
            EvaluationContext context = EvaluationContext.Create(this, ParentViewModel?.GetParentProcess(this), action.Data as JToken);

            // call handlers, if any
            foreach (var handler in orderedHandlers)
            {
                try
                {
                    // stop if the view model backgrounds or otherwise cancels the operation
                    if (ct.IsCancellationRequested && action.ActionSource == ActionSource.UserInterface)
                        return new HandlerResult(HandlerResults.Halt);

                    if (handler.IsFinallyHandler)
                        continue;

                    handler.SetProfilerRun(run);
                    result = await handler.CallHandler(action, context);
                    if (result.Result == HandlerResults.Halt || result.Result == HandlerResults.ProcessComplete
                     || result.Result == HandlerResults.Branch || result.Result == HandlerResults.ProcessCanceled)
                        break;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ProcessException(ex, ParentViewModel);
                }
            }

            if (pm.IsEnabled && pm.IsProfiling && !existingProfilerRun.HasValue)
            {
                pm.StopRun(run);
            }

            // call the finally handlers after everyone is done (capture info and such that shouldn't otherwise interfere
            // with previous handlers
            foreach (var handler in finallyHandlers)
            {
                if (ct.IsCancellationRequested && action.ActionSource == ActionSource.UserInterface)
                    return new HandlerResult(HandlerResults.Halt);
                await handler.CallHandler(action, context);
            }
            return result;
        }

        public void SignalFormChange()
        {
            FireOnFormChange();
        }

        public void SignalFocusChange(string controlName = null)
        {
            OnFocusChange?.Invoke(this, controlName == null ? null : new FocusEventArgs(controlName));
        }

        public void EndListRefresh()
        {
            OnEndListRefresh?.Invoke(this, null);
        }

        public event EventHandler OnEndListRefresh;
        public event EventHandler<FocusEventArgs> OnFocusChange;

        public async Task<bool> ProcessEvent(ProcessAction action, IProcess parent, CancellationToken ct)
        {
            if (action.ActionType == ProcessActionType.ProcessLoading)
                IsStarted = true;
            var pm = ServiceRegistry.RequestService<ProfilerManager>();
            Guid? run = null;

            try
            {
                if (pm.IsEnabled && pm.IsProfiling)
                {
                    run = pm.StartRun(ParentViewModel, action.ActionType);
                }

                EvaluationContext context = EvaluationContext.Create(this, parent);

                if (_processDetails != null && _processDetails.Handlers != null)
                {
                    // call handlers, if any
                    foreach (var handler in _processDetails.Handlers.Where(h => h.CanHandle(action)))
                    {
                        handler.SetProfilerRun(run);
                        if (!await handler.CallHandler(action, context))
                            return false;   // handler says this process should not be started
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ProcessException(ex, ParentViewModel);
            }
            finally
            {
                if (pm.IsEnabled && pm.IsProfiling)
                {
                    pm.StopRun(run);
                }
            }

            return true;
        }

        /// <summary>
        /// Perform certain maintenance once we cancel out of one page and go to the next (or just change the view)
        /// </summary>
        private void HandlePageChange()
        {
            // force removal of the current control list so it's rebuilt after the move
            _currentHandlers = null;
            _currentControls = null;
            _currentPageState?.Clear();
        }

        /// <summary>
        /// Called when the containing IDynamicFormViewModelShared wants a form replacement - signal the UI to take action, but don't inherently trust
        /// the UI to actually do something here in terms of actual results
        /// </summary>
        public void ChangeFormState(FormState newState)
        {
            OnFormStateChange?.Invoke(this, new FormStateChangeEventArgs(newState));
        }

        /// <summary>
        /// Signal the UI to change or refresh some aspect of the form
        /// </summary>
        public void UpdateForm(FormUpdate flags)
        {
            OnFormUpdate?.Invoke(this, new FormUpdateEventArgs(flags));
        }

        /// <summary>
        /// Called by when a process event has been triggered that the UI should perform some action on (see ProcessEventType)
        /// </summary>
        /// <param name="args"></param>
        public void RaiseProcessEvent(ProcessEventArgs args)
        {
            OnProcessEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Force the containing dynamic form to update the data and store it in PropertyBag[] format so it can be used internally
        /// </summary>
        /// <param name="propertyName">Optional, will only update the given property</param>
        public void RequestDataUpdate(string propertyName)
        {
            OnRequestDataUpdate?.Invoke(this, new RequestDataUpdateEventArgs()
            {
                PropertyName = propertyName
            });
        }

        public void PickerContentChange(string controlName, string propertyName)
        {
            OnPickerContentChange?.Invoke(this, new PickerContentChangeEventArgs()
            {
                PropertyName = propertyName,
                ControlName = controlName
            });
        }

        /// <summary>
        /// Jumps straight to an abritrary page in the sequence, if found
        /// </summary>
        /// <param name="pageName">Page's ID property, not necessarily page number</param>
        /// <param name="onMoveNext"> Page change due to next is pressed. this animates the form differently.</param>
        public async Task SwitchPage(string pageName, bool onMoveNext=false)
        {
            var page = Config.Pages.FirstOrDefault(p => p.PageId == pageName);
            if (page != null)
            {
                _currentPageIndex = Config.Pages.IndexOf(page);
                await ProcessEvent(new DynamicFormAction(ActionType.PageLeave));
                if (page.Condition != null)
                {
                    // if the condition fails for this page, find the next page that makes since (can't skip over pages if we're jumping to it!)
                    if (!EvaluationContext.Create(this).Evaluate(page.Condition))
                        page = FindNextPageToDisplay();
                }

                if (page == null)
                {
                    _currentPageIndex = Config.Pages.IndexOf(CurrentPage);
                    return;
                }

                // See if we're "jumping" back to a previous page
                var targetElement = _navigationStack.FirstOrDefault(p => p == page);

                if (targetElement != null)
                {
                    while (_navigationStack.Peek() != targetElement && _navigationStack.Count > 0)
                    {
                        _navigationStack.Pop();
                    }
                }
                else
                {
                    // This is a new item in the stack so we need to add it as opposed to pop back to it
                    _navigationStack.Push(page);
                }

                PropertyBag.PreparePage(CurrentPage, EvaluationContext.Create(this));
                // New view created - send the change event
                HandlePageChange();
                FireOnFormChange(onMoveNext);
            }
        }

        /// <summary>
        /// Replace the process with a new one 
        /// </summary>
        /// <param name="processId">The ID property of the replacement processId</param>
        public async Task<IProcess> ReplaceProcess(string processId)
        {
            this.Config.Processes.RemoveAll(p => p.ProcessId == processId);
            var process = GetProcess(processId);
            if (process == null)
                return null;

            var proc = new Process(_nextConfigChunk ?? this.Config, this.Object, process, null);
            _nextConfigChunk = null;
            await proc.ProcessEvent(new ProcessAction(ProcessActionType.ProcessLoading), this, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken());
            if (ParentViewModel != null)
                return await this.ParentViewModel.ReplaceProcess(proc);
            return proc;
        }

        /// <summary>
        /// Stack a new process inside of the current form - if this process ends, it will return to this process, otherwise the process takes over and 
        /// disposes of the current one
        /// </summary>
        /// <param name="processId">The ID property of the replacement processId</param>
        public async Task<IProcess> PushProcess(string processId, Newtonsoft.Json.Linq.JObject obj = null, IEnumerable<Tuple<string, object>> generatedProperties = null)
        {
            try
            {
                if (ParentViewModel == null)
                    return null;

                var process = GetProcess(processId);
                if (process == null || String.IsNullOrEmpty(process.DestinationPageId))
                {
                    ExceptionHandler.ProcessException(new Exception($"Process name {processId} cannot be found"), null, null);
                    ResetConfig();
                    return null;

                }

                var loopProcess = process as DynamicLoopProcess;
                IProcess newProcess;
                if (loopProcess != null)
                {
                    newProcess = new LoopProcess(_nextConfigChunk ?? Config, loopProcess, this, generatedProperties);
                    _nextConfigChunk = null;
                    // even though ProcessLoading event is called in the constructor for every instance that will happen in the loops,
                    // we call it here again to honor the handlers in the original process.
                    await newProcess.ProcessEvent(new ProcessAction(ProcessActionType.ProcessLoading), this, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken());

                    JArray arr = null;
                    if (!string.IsNullOrEmpty(loopProcess.EntityName))
                    {
                        arr = ServiceRegistry.RequireService<IDatabase>().GetAllJson(loopProcess.EntityName, loopProcess.DataLoadCondition );
                    }
                    else
                    {
                        var val = PropertyBag[loopProcess.CollectionPropertyName];
                        if (val is JArray)
                            arr = val as JArray;
                        else if (val is JObject)
                        {
                            arr = new JArray() { val as JObject };
                        }
                    }

                    if (arr != null)
                    {
                        if (arr.OfType<JObject>().Any())
                        {
                            await ((LoopProcess)newProcess).SetItems(arr);
                        }
                        else
                        {
                            ResetConfig();
                            return null;
                        }
                    }
                    else
                    {
                        ResetConfig();
                        return null;
                    }
                }
                else
                {
                    newProcess = new Process(_nextConfigChunk ?? Config, obj, process, generatedProperties);
                    _nextConfigChunk = null;
                    await newProcess.ProcessEvent(new ProcessAction(ProcessActionType.ProcessLoading), this, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken());
                }
                CancelTimedHandlers();
                return await ParentViewModel.PushProcess(newProcess);
            }
            catch (Exception ex)
            {
                var message = $"Error moving to new process. Current {(ParentViewModel != null && ParentViewModel.CurrentProcess != null ? ParentViewModel.CurrentProcess.ProcessId : "Unknown") } destination {processId}";
                ExceptionHandler.ProcessException(ex, null, message);
                return null;
            }
        }

        private DynamicProcessConfig _nextConfigChunk;
        private DynamicProcess GetProcess(string processId)
        {
            var process = Config.Processes.FirstOrDefault(p => p.ProcessId == processId);
            if (process == null)
            {
                // Check work package for new chunk
                var newConfig = ConfigurationManager.GetProcessConfig(processId);
                if (newConfig != null)
                {
                    _nextConfigChunk = newConfig;
                    process = newConfig.Processes.FirstOrDefault(p => p.ProcessId == processId) ?? newConfig.Processes.FirstOrDefault();
                }

            }
            if (process == null || string.IsNullOrEmpty(process.DestinationPageId))
            {
                Tracing.Write(TraceLevel.Error, SourceOperation.Navigation, null, null, $"Process name {processId} cannot be found in the list of processes for this form");
                return null;
            }
            return process;
        }

        /// <summary>
        /// Closes out the current process and moves backwards - the parent is cleaned up and garbage collected at this point
        /// </summary>
        public async Task<IProcess> PopProcess(ProcessActionType endType, string data = null)
        {
            if (ParentViewModel == null)
                throw new InvalidOperationException("Parent View Model should be populated");


            CancelTimedHandlers();
            return await ParentViewModel.PopCurrentProcess(endType, data);
        }


        public void CancelTimedHandlers()
        {
            try
            {
                if (_timedHandlerCancellationTokenSource != null)
                {
                    _timedHandlerCancellationTokenSource.Cancel();
                    _timedHandlerCancellationTokenSource = null;
                }
            }
            catch
            {
            }
        }

        private void FireOnFormChange(bool onMoveNext = false)
        {
            OnFormChange?.Invoke(this, new PageChangeEventArgs() { OnMoveNext = onMoveNext });
        }

        /// <summary>
        /// If the process explicitly lists a dynamic Forms action handler the prohibits moving back,
        /// return false (this needed to stop the Android back button on hardware)
        /// </summary>
        public bool CanGoBack
        {
            get
            {
                if (_currentHandlers == null)
                    return true;

                _currentHandlers.TryGetValue(ActionType.NavigateBack, out var list);

                if (list != null)
                {
                    if (list.Count == 1)
                    {
                        SpecifiedResultHandler handler = list[0] as SpecifiedResultHandler;
                        if (handler != null && handler.Result == HandlerResults.Halt)
                        {
                            return false;
                        }
                    }

                }
                return true;
            }
        }

        /// <summary>
        /// If the process explicitly lists a dynamic Forms action handler which exits the process,
        /// return true (this needed to annotate file change actions on CLOSE)
        /// </summary>
        public bool IsExitProcess
        {
            get
            {
                if (_currentHandlers == null)
                    return false;

                _currentHandlers.TryGetValue(ActionType.NavigateBack, out var list);

                if (list != null)
                {
                    if (list.Count == 1)
                    {
                        SpecifiedResultHandler handler = list[0] as SpecifiedResultHandler;
                        if (handler != null && handler.Result == HandlerResults.ExitApplication)
                        {
                            return true;
                        }
                    }

                }
                return false;
            }
        }

        private class SetInfo
        {
            public DynamicSetControl SetConfig {get; set;}
            public JArray Source { get; set; }
        }
    }
}
