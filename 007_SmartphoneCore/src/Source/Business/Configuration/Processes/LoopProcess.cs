namespace Smartphone.Core.Business.Configuration
{
    using Smartphone.Core.Business.Configuration.Actions;
    using Smartphone.Core.Business.Configuration.Controls;
    using Smartphone.Core.Business.Configuration.Handlers;
    using Smartphone.Core.Business.DynamicForms;
    using Smartphone.Core.DAL;
    using Smartphone.Core.Framework;
    using Smartphone.Core.Framework.Profiler;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This is the definition of a loop process.
    /// </summary>
    public class LoopProcess : IProcess
    {
        private List<JObject> _items;
        private int _index;
        private IProcess _currentProcess;
        private DynamicProcess _processConfig;
        private IProcess _parentProcess;
        private List<IProcessActionHandler> _finalizingHandlers;
        private PropertyBag _propertyBag; 
        private IEnumerable<Tuple<string, object>> _generatedProperties;
        private bool _startedSinceReload;

        #region Properties 

        public IProcess CurrentProcess { get { return _currentProcess; } }
        
        public DynamicProcess ProcessDetails { get { return _processConfig; } }

        public List<JObject> Items { get { return _items; } }

        public DynamicPage FindPage(string pageId)
        {
            return Config.Pages.FirstOrDefault(p => p.PageId == pageId);
        }

        #endregion

        #region Events 
        #region OnFormChange Event

        public event EventHandler<PageChangeEventArgs> OnFormChange;

        #endregion

        #region OnPropertyChange Event

        public event EventHandler<PropertyBagChangedEventArgs> OnPropertyChange;

        #endregion

        #region OnFormStateChange Event

        /// <summary>
        /// Event to signal that a form within the shell process is changing state. This is different than a page transition
        /// because the state change raises a notification that the current page is being exited and a new one is being
        /// entered.  
        /// </summary>
        public event EventHandler<FormStateChangeEventArgs> OnFormStateChange;

        /// <summary>
        /// This signals a process is sending out a message to clear the state of a form and to fill it with 
        /// a new process. 
        /// </summary>
        public event EventHandler<FormUpdateEventArgs> OnFormUpdate;

        public void ChangeFormState(FormState fs)
        {
            if (OnFormStateChange != null)
            {
                OnFormStateChange.Invoke(this, new FormStateChangeEventArgs(fs));
            }
        }

        public void UpdateForm(FormUpdate flags)
        {
            OnFormUpdate?.Invoke(this, new FormUpdateEventArgs(flags));
        }

        public void CancelTimedHandlers()
        {
            _currentProcess?.CancelTimedHandlers();
        }

        #endregion

        #region OnListRowChange Event

        public event EventHandler<PropertyRowChangedEventArgs> OnListRowChange; 

        #endregion

        #region OnProcessEvent Event

        public event EventHandler<ProcessEventArgs> OnProcessEvent;

        public void RaiseProcessEvent(ProcessEventArgs args)
        {
            _currentProcess.RaiseProcessEvent(args);
        }

        #endregion 

        #region OnDataRequestChange Event

        public event EventHandler<RequestDataUpdateEventArgs> OnRequestDataUpdate; 

        //This is an event that can be called in the case where properties have changed
        //but the list may need refreshed.
        public void RequestDataUpdate(string propertyName)
        {
            if (_currentProcess != null)
            {
                _currentProcess.RequestDataUpdate(propertyName);
            }
        }

        #endregion 
        #region OnPickerContentChangeEvent

        public event EventHandler<PickerContentChangeEventArgs> OnPickerContentChange;

        // this is called by a handler to signal a change that will require
        // a picker list to be refreshed
        public void PickerContentChange(string controlName, string propertyName)
        {
            if (_currentProcess != null)
            {
                _currentProcess.PickerContentChange(controlName, propertyName);
            }
        } 

        #endregion

        #region OnFocusChange

        public event EventHandler<FocusEventArgs> OnFocusChange;

        #endregion

        #region OnRefreshComplete

        public event EventHandler OnEndListRefresh;

        public void EndListRefresh()
        {
            _currentProcess.EndListRefresh();
        }
        #endregion

        #endregion

        #region PropertyBag 

        /// <summary>
        /// Returns the child's bag while an item is active, so writes land in the per-item process.
        /// </summary>
        public PropertyBag PropertyBag
        {
            get
            {
                if (_currentProcess != null)
                {
                    return _currentProcess.PropertyBag;
                }

                return _propertyBag;
            }
        }

        #endregion

        public DynamicPage CurrentPage
        {
            get
            {
                if (_currentProcess != null)
                {
                    return _currentProcess.CurrentPage;
                }

                return null;
            }
        }

        public DynamicProcessConfig Config { get; private set; }

        public string ProcessId { get; set; }

        /// <summary>
        /// Requires an active child.
        /// </summary>
        public Dictionary<string, object> CurrentPageState
        {
            get { return _currentProcess.CurrentPageState; }
        }

        public HandlerResults DestinationResult { get; set; }

        #region Control Set 

        /// <summary>
        /// This returns the full control set of the loop process, which is an aggregation of the child processes.
        /// </summary>
        /// <param name="mode">The orientation mode passed to the current child process.</param>
        public IEnumerable<IValueControl> FullControlSet(OrientationMode mode = OrientationMode.Agnostic)
        {
            if (_currentProcess != null)
            {
                return _currentProcess.FullControlSet(mode);
            }

            return Enumerable.Empty<IValueControl>();
        }

        /// <summary>
        /// This returns the visible control set of the loop process, evaluated for visiblity in the 
        /// context of the current child process.
        /// </summary>
        /// <param name="mode">The orientation mode passed to the current child process.</param>
        public IEnumerable<IValueControl> VisibleControlSet(OrientationMode mode = OrientationMode.Agnostic)
        {
            if (_currentProcess != null)
            {
                return _currentProcess.VisibleControlSet(mode);
            }

            return Enumerable.Empty<IValueControl>();
        }

        #endregion

        /// <summary>
        /// Setting this with no child is silently ignored. A child created later inherits the value
        /// only if one was held by the previous child.
        /// </summary>
        public DynamicFormViewModelShared ParentViewModel
        {
            get
            {
                if (_currentProcess != null)
                {
                    return _currentProcess.ParentViewModel;
                }

                return null;
            }
            set
            {
                if (_currentProcess != null)
                {
                    _currentProcess.ParentViewModel = value;
                }
            }
        }

        /// <summary>
        /// Tells the loop process to clear all control state and data state background entities.
        /// </summary>
        public void ResetConfig()
        {
            if (_currentProcess != null)
            {
                _currentProcess.ResetConfig();
            }
        }

        /// <summary>
        /// Sets the control values of the current child process to their default values.
        /// </summary>
        public void ResetControls(bool resetHandlers = true)
        {
            if (_currentProcess != null)
            {
                _currentProcess.ResetControls(resetHandlers);
            }
        }

        public string PageTitle
        {
            get { return _currentProcess?.PageTitle; }
        }

        /// <summary>
        /// Flag to determine if you can go to the next page via MoveNext, used in signalling and contexts where need to determine nav button.
        /// </summary>
        public bool IsLastPage
        {
            // This refers to the position in the loop's item collection, not to pages inside the
            // child process.
            get { return _index == _items.Count() - 1; }
        }

        /// <summary>
        /// Flag to determine if you can go to the previous page via MoveBack, used in signalling and contexts where need to determine nav button.
        /// </summary>
        public bool IsFirstPage
        {
            get { return _index == 0; }
        }

        /// <summary>
        /// Gets the current object bound to the process. 
        /// </summary>
        public JObject Object
        {
            get
            {
                if (_currentProcess != null)
                {
                    return _currentProcess.Object;
                }

                return null;
            }
        }

        /// <summary>
        /// Submits the final object back to the collection.
        /// </summary>
        public void SubmitUpdatedObject(JObject obj)
        { 
            // The loop's copy is replaced as well as the child's, so a later reload or revisit of
            // this index sees the submitted object.
            _items[_index] = obj;

            if (_currentProcess != null)
            {
                _currentProcess.SubmitUpdatedObject(obj);
            }
        }

        public LoopProcess(DynamicProcessConfig config, DynamicLoopProcess process, IProcess parent, IEnumerable<Tuple<string, object>> generatedProperties = null)
        {
            DestinationResult = HandlerResults.Continue;

            Config = config;

            _processConfig = process; 
            _parentProcess = parent;

            _index = 0; 
            ProcessId = process.ProcessId;

            _generatedProperties = generatedProperties;


            // This bag is only exposed while no child exists. Each child builds its own bag from
            // the same generated properties.
            _propertyBag = new PropertyBag();
            if (_generatedProperties != null)
            {
                foreach (var property in _generatedProperties)
                {
                    _propertyBag.UpdateBag(property.Item1, property.Item2);
                }
            }

            // Null outer handlers become an empty list, so the finalizing branch can enumerate it
            // without a check.
            _finalizingHandlers = process.OuterHandlers ?? new List<IProcessActionHandler>(); 
        }

        /// <summary>
        /// Sets the items collection and passes it down to the child process collection. Starts the process. 
        /// </summary>
        public async Task<bool> SetItems(JArray items)
        {
            // Elements that are not JSON objects are dropped. With no objects, no child is
            // created. Members that call the child directly, such as MoveNext, MoveBack, CanGoBack
            // and CurrentPageState, require a child to exist.
            _items = items.OfType<JObject>().ToList();
            if (_items.Count > 0)
            {
                await CreateNewProcess(LoopProcessNavigationMode.Start); 
            }

            // Always returns true, even when the list is empty or the first child blocked on
            // start.
            return true; 
        }

        public async Task<HandlerResult> MoveBack()
        {
            var result = await _currentProcess.MoveBack();
            result = await ProcessResult(result);
            return result;
        }

        #region Move Next                

        /// <summary>
        /// This moves to the next page, and raises the appropriate event.
        /// </summary>
        public Task<HandlerResult> MoveNext()
        {
            return MoveNext(false);
        }

        public async Task<HandlerResult> MoveNext(bool ignoreHandlers)
        {
            var result = await _currentProcess.MoveNext(ignoreHandlers);
            result = await ProcessResult(result);
            return result;
        }

        /// <summary>
        /// This moves to the next page in the loop collection, and raises the appropriate event.
        /// </summary>
        public Task<HandlerResult> MoveNextInLoop()
        {
            // Completes the current item without running the child's own move-next handlers.
            return ProcessResult(new HandlerResult(HandlerResults.ProcessComplete));
        }

        /// <summary>
        /// Translates child results into loop navigation. ProcessComplete advances to the next
        /// item, and ProcessCanceled steps back. Any other result passes through untouched.
        /// </summary>
        private async Task<HandlerResult> ProcessResult(HandlerResult result)
        {
            if (result.Result == HandlerResults.ProcessComplete)
            {
                result = await PushNewProcess();
            }
            else if (result.Result == HandlerResults.ProcessCanceled)
            {
                // A cancel that carries a destination process id leaves the loop entirely without
                // moving the index. The id is passed up unchanged for the caller to navigate to.
                var destinationProcess = result.Data as string;
                if (!string.IsNullOrEmpty(destinationProcess))
                {
                    await ProcessEvent(new ProcessAction(ProcessActionType.ProcessCanceled), _parentProcess, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken(false));
                    _currentProcess = null;

                    return new HandlerResult(HandlerResults.ProcessCanceled)
                         {
                              Data = destinationProcess
                         };
                }

                result = await PopCurrentProcess();
            }

            return result;
        }

        #endregion

        #region private functions to move forward/back 

        private async Task<HandlerResult> PopCurrentProcess()
        {
            // The cancel notification goes to the child being left, before the index changes.
            await ProcessEvent(new ProcessAction(ProcessActionType.ProcessCanceled), _parentProcess, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken(false)); 

            // Backing out of the first item cancels the whole loop rather than wrapping around.
            if (_index == 0)
            {
                _currentProcess = null;
                return new HandlerResult(HandlerResults.ProcessCanceled);
            }

            _index--; 
            await CreateNewProcess(LoopProcessNavigationMode.MoveBack);

            if (_currentProcess == null)
            {
                return new HandlerResult(HandlerResults.ProcessCanceled);
            }

            HandleFormChange();

            return new HandlerResult(HandlerResults.Continue);
        }

        private async Task<HandlerResult> PushNewProcess()
        {
            // The completion notification goes to the child being left, before the index changes
            // or the child is replaced.
            await ProcessEvent(new ProcessAction(ProcessActionType.ProcessCompleted), _parentProcess, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken(false));

            var loopProcessConfig = _processConfig as DynamicLoopProcess; 
            // Completing the last item ends the loop unless an entity is configured. In that case
            // the collection is reloaded, and the loop only restarts if the reload has items and
            // some item actually started since the last reload. The second check keeps a reload of
            // items that all block on start from cycling forever.
            if (_index == _items.Count - 1)
            {
                if (!string.IsNullOrEmpty(loopProcessConfig.EntityName))
                {
                    var db = ServiceRegistry.RequireService<IDatabase>();

                    // we need to refresh the collection to see if any new items arrived while
                    // processing the current list
                    var newItems = db.GetAllJson(loopProcessConfig.EntityName, loopProcessConfig.DataLoadCondition);

                    // if new items are present and an item started since the last refresh, then move to the first item in the loop
                    if (newItems.Any() && _startedSinceReload)
                    {
                        _startedSinceReload = false;
                        _items = newItems.OfType<JObject>().ToList();
                        // Set to -1 because the shared increment below moves it to 0, so the loop
                        // restarts at the first reloaded item.
                        _index = -1;
                    }

                    // if no new items are present, then fully bail out of the process
                    else
                    {
                        _currentProcess = null;
                        return new HandlerResult(HandlerResults.ProcessComplete);
                    }
                }
                else
                {
                    _currentProcess = null;
                    return new HandlerResult(HandlerResults.ProcessComplete);
                }
            }
            else if (loopProcessConfig.RemoveFromLoopOnCompletion)
            {
                // Removing the finished item shifts the following items down one slot.
                // Decrementing here cancels the increment below, so the index stays put and now
                // points at the next item. For example, with 4 items at index 1, item 1 is
                // removed, 3 items remain, and index 1 is now the old item 2.
                _items.Remove(_items[_index]);
                _index--;
            }

            _index++;
            await CreateNewProcess(LoopProcessNavigationMode.MoveNext);

            if (_currentProcess == null)
            {
                return new HandlerResult(HandlerResults.ProcessComplete);
            }

            HandleFormChange();
            return new HandlerResult(HandlerResults.Continue); 
        }

        private enum LoopProcessNavigationMode
        {
            Start,
            MoveNext,
            MoveBack
        }

        private async Task CreateNewProcess(LoopProcessNavigationMode m)
        {
            // detach events from current process, if present 
            if (_currentProcess != null)
            {
                _currentProcess.OnFormChange -= ChildFormChange;
                _currentProcess.OnPropertyChange -= ChildPropertyChange;
                _currentProcess.OnFormStateChange -= ChildFormStateChange;
                _currentProcess.OnRequestDataUpdate -= ChildRequestDataUpdate;
                _currentProcess.OnPickerContentChange -= ChildPickerContentChange;
                _currentProcess.OnFocusChange -= ChildFocusChange;
                _currentProcess.OnEndListRefresh -= ChildEndListRefresh;
                _currentProcess.OnProcessEvent -= ChildProcessEvent;
            }

            // preserve the view model so the next iteration has a reference 
            var vm = ParentViewModel; 

            // Requires _index to be within _items. Each child gets its own process built from the
            // item at the current index plus the same generated properties.
            _currentProcess = new Process(Config, _items[_index], _processConfig, _generatedProperties); 

            // attach event to new process 
            _currentProcess.OnFormChange += ChildFormChange;
            _currentProcess.OnPropertyChange += ChildPropertyChange;
            _currentProcess.OnFormStateChange += ChildFormStateChange;
            _currentProcess.OnRequestDataUpdate += ChildRequestDataUpdate;
            _currentProcess.OnPickerContentChange += ChildPickerContentChange;
            _currentProcess.OnFocusChange += ChildFocusChange;
            _currentProcess.OnEndListRefresh += ChildEndListRefresh;
            _currentProcess.OnProcessEvent += ChildProcessEvent;

            // assign the view model to get relative contexts 
            _currentProcess.ParentViewModel = vm; 

            // start process 
            var result = await _currentProcess.ProcessEvent(new ProcessAction(ProcessActionType.ProcessStarted), _parentProcess, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken(false));

            if (result)
            {
                // Records that at least one item started since the collection was last loaded,
                // which the reload in PushNewProcess depends on.
                _startedSinceReload = true;
            }

            // A child whose start handlers return false is skipped in the direction of travel. The
            // push or pop recurses through further blocked items, and if it runs off either end it
            // leaves the current process null, which callers check afterwards. In Start mode
            // nothing is skipped, and the blocked first child stays current.
            if (result == false)
            {
                // if start process blocks, then move to the next one
                switch (m)
                {
                    case LoopProcessNavigationMode.MoveNext:
                        // The blocked child receives ProcessCompleted and is counted as finished,
                        // so with RemoveFromLoopOnCompletion it is also removed from the items.
                        await PushNewProcess();
                        break;
                    case LoopProcessNavigationMode.MoveBack:
                        await PopCurrentProcess();
                        break;
                }
            }
        }

        private void ChildFormChange(object sender, PageChangeEventArgs e)
        {
            HandleFormChange(e.OnMoveNext);
        }

        private void ChildPropertyChange(object sender, PropertyBagChangedEventArgs args)
        {
            if (OnPropertyChange != null)
            {
                OnPropertyChange.Invoke(sender, args);
            }
        }

        private void ChildRequestDataUpdate(object sender, RequestDataUpdateEventArgs args)
        {
            OnRequestDataUpdate?.Invoke(sender, args);
        }

        private void ChildPickerContentChange(object sender, PickerContentChangeEventArgs args)
        {
            OnPickerContentChange?.Invoke(sender, args);
        }

        private void ChildFocusChange(object sender, FocusEventArgs args)
        {
            OnFocusChange?.Invoke(sender, args);
        }

        private void ChildEndListRefresh(object sender, EventArgs args)
        {
            OnEndListRefresh?.Invoke(sender, args);
        }

        private void ChildProcessEvent(object sender, ProcessEventArgs args)
        {
            OnProcessEvent?.Invoke(sender, args);
        }

        private void ChildFormStateChange(object sender, FormStateChangeEventArgs args)
        {
            if (OnFormStateChange != null)
            {
                OnFormStateChange.Invoke(sender, args);
            }
        }

        private void HandleFormChange(bool onMoveNext = false)
        {
            if (OnFormChange != null)
            {
                OnFormChange.Invoke(this, new PageChangeEventArgs { OnMoveNext = onMoveNext });
            }
        }

        public void SignalFormChange()
        {
            HandleFormChange();
        }

        public void SignalFocusChange(string controlName = null)
        {
            _currentProcess.SignalFocusChange(controlName);
        }


        #endregion

        #region Process Events

        /// <summary>
        /// Uses the view model's task queue token when available, otherwise a token that never
        /// cancels.
        /// </summary>
        public async Task<HandlerResult> ProcessEvent(DynamicFormAction action, Guid? existingProfilerRun = null)
        {
            return await ProcessEvent(action, ParentViewModel?.TaskQueueCancellationToken.Token ?? new CancellationToken(false), existingProfilerRun);
        }

        public async Task<HandlerResult> ProcessEvent(DynamicFormAction action, CancellationToken ct, Guid? existingProfilerRun = null)
        {
            if (_currentProcess != null)
            {
                var result = await _currentProcess.ProcessEvent(action, ct, existingProfilerRun);
                result = await ProcessResult(result);
                return result;
            }

            return new HandlerResult(HandlerResults.Continue);
        }

        public async Task SwitchPage(string pageName, bool onMoveNext = false)
        {
            if (_currentProcess != null)
            {
                await _currentProcess.SwitchPage(pageName, onMoveNext);
            }
        }

        public async Task<IProcess> ReplaceProcess(string processId)
        {
            if (_currentProcess != null)
            {
                return await _currentProcess.ReplaceProcess(processId);
            }

            return null;
        }

        public async Task<IProcess> PushProcess(string processId, JObject obj = null, IEnumerable<Tuple<string, object>> propertyGenerators = null)
        {
            if (_currentProcess != null)
            {
                return await _currentProcess.PushProcess(processId, obj, propertyGenerators);
            }

            return null;
        }

        public async Task<IProcess> PopProcess(ProcessActionType endType, string data = null)
        {
            if (_currentProcess != null)
            {
                return await _currentProcess.PopProcess(endType, data);
            }

            return null;
        }

        #endregion
        public bool CanGoBack
        {
            get 
            { 
                return _currentProcess.CanGoBack; 
            }
        }

        public bool IsExitProcess
        {
            get { return _currentProcess.IsExitProcess; }
        }

        /// <summary>
        /// Tells whether the loop process has already ben through the start process. 
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// While a child exists, this forwards to it. Once the child has been cleared (loop
        /// finished or canceled), it runs the loop's outer handlers instead, evaluated against this
        /// loop and the given parent.
        /// </summary>
        public async Task<bool> ProcessEvent(ProcessAction action, IProcess parent, CancellationToken ct)
        {
            // note that we're flagging that we've been through 
            // the start event, since the entity pull is now lazy
            if (action.ActionType == ProcessActionType.ProcessStarted)
            {
                IsStarted = true;
            }

            if (_currentProcess != null)
            {
                // SetItems already started the first child, so a later start from the parent must
                // not run its start handlers a second time.
                if (action.ActionType == ProcessActionType.ProcessStarted && _currentProcess.IsStarted)
                {
                    return true;
                }

                var res = await _currentProcess.ProcessEvent(action, parent, ct);
                // A false result from the child is returned as is, so a blocked start propagates
                // to the parent.
                if (!res)
                {
                    return false;
                }
            }
            else
            {
                var pm = ServiceRegistry.RequestService<ProfilerManager>();
                
                Guid? run = null; 
                var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

                // A profiler run is opened only while profiling is enabled and active. Otherwise
                // handlers receive a null run.
                if (pm.IsEnabled && pm.IsProfiling)
                {
                    run = pm.StartRun(vm, action.ActionType);
                }

                // if the items and last iterations are all done
                var context = EvaluationContext.Create(this, parent);

                // Handlers run one after another in list order, and only those that accept this
                // action type.
                foreach (var step in _finalizingHandlers.Where(h => h.CanHandle(action)))
                {
                    step.SetProfilerRun(run);
                    await step.CallHandler(action, context);
                }

                if (pm.IsEnabled && pm.IsProfiling)
                {
                    pm.StopRun(run);
                }
            }

            return true;
        }
    }
}
