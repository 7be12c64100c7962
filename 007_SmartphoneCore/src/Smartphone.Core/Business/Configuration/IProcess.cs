/*
 * Contract for a running process of dynamic form pages. It extends IProcessBase with page
 * movement, process push, pop and replace calls that each return the resulting IProcess, and sets
 * of controls filtered by orientation. It also has events for changes to pages, properties, list
 * rows, form state, focus, pickers and data requests. The process object is read through Object
 * and handed back through SubmitUpdatedObject.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Json;

namespace Smartphone.Core.Business.Configuration
{
    public interface IProcess : IProcessBase
    {
        string ProcessId { get; set; }
        void ResetConfig();
        void ResetControls(bool resetHandlers = true);

        DynamicPage FindPage(string pageId);

        void CancelTimedHandlers();

        HandlerResults DestinationResult { get; set; }

        DynamicProcess ProcessDetails { get; }

        DynamicProcessConfig Config { get; }

        Dictionary<string, object> CurrentPageState { get; }

        /// <summary>
        /// Both control sets default to OrientationMode.Agnostic (3), not OrientationMode.Default,
        /// which aliases AgnosticOld (0).
        /// </summary>
        IEnumerable<IValueControl> FullControlSet(OrientationMode mode = OrientationMode.Agnostic);

        IEnumerable<IValueControl> VisibleControlSet(OrientationMode mode = OrientationMode.Agnostic);

        DynamicFormViewModelShared ParentViewModel { get; set; }

        string PageTitle { get; }

        bool IsLastPage { get; }

        bool IsFirstPage { get; }

        bool CanGoBack { get; }

        bool IsExitProcess { get; }

        event EventHandler<PageChangeEventArgs> OnFormChange;

        /// <summary>
        /// Object has no setter, so an updated object is passed in through SubmitUpdatedObject.
        /// </summary>
        JObject Object { get; }

        void SubmitUpdatedObject(JObject obj);

        Task<HandlerResult> MoveBack();

        Task<HandlerResult> MoveNext();

        Task<HandlerResult> MoveNext(bool ignoreHandlers);

        /// <summary>
        /// ProcessEvent has three forms: this one adds a CancellationToken to IProcessBase's form
        /// action overload, and another one takes a ProcessAction and a parent process and returns
        /// a bool instead of a HandlerResult.
        /// </summary>
        Task<HandlerResult> ProcessEvent(DynamicFormAction action, CancellationToken ct, Guid? existingProfilerRun = null);

        Task SwitchPage(string pageName, bool onMoveNext = false);

        Task<IProcess> ReplaceProcess(string processId);

        /// <summary>
        /// obj and generatedProperties both default to null; each generated property is a string
        /// and object tuple.
        /// </summary>
        Task<IProcess> PushProcess(string processId, JObject obj = null, IEnumerable<Tuple<string, object>> generatedProperties = null);

        /// <summary>
        /// ProcessStart and ProcessEntering equal ProcessStarted, so passing any of the three as
        /// endType is the same; data defaults to null.
        /// </summary>
        Task<IProcess> PopProcess(ProcessActionType endType, string data = null);

        void ChangeFormState(FormState newState);

        void UpdateForm(FormUpdate flags);

        Task<bool> ProcessEvent(ProcessAction action, IProcess parent, CancellationToken ct);

        event EventHandler<PropertyBagChangedEventArgs> OnPropertyChange;

        event EventHandler<PropertyRowChangedEventArgs> OnListRowChange;

        event EventHandler<FormStateChangeEventArgs> OnFormStateChange;

        event EventHandler<FormUpdateEventArgs> OnFormUpdate;

        event EventHandler<ProcessEventArgs> OnProcessEvent;

        event EventHandler<RequestDataUpdateEventArgs> OnRequestDataUpdate;

        event EventHandler<PickerContentChangeEventArgs> OnPickerContentChange;
        event EventHandler<FocusEventArgs> OnFocusChange;

        event EventHandler OnEndListRefresh;

        void RequestDataUpdate(string propertyName);
        void PickerContentChange(string controlName, string propertyName);

        void SignalFormChange();

        /// <summary>
        /// controlName defaults to null.
        /// </summary>
        void SignalFocusChange(string controlName = null);

        void EndListRefresh();

        void RaiseProcessEvent(ProcessEventArgs args);

        bool IsStarted { get; }
    }
}
