using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Device.Sound;

namespace Smartphone.Core.Business.DynamicForms
{    
    /// <summary>
    /// Interface for Dynamic Form View Model pieces that are shared.
    /// </summary>
    public interface IDynamicFormViewModelShared
    {
        bool IsFormDataValid { get; }

        FormState CurrentFormState { get; }

        PropertyBag PropertyBag { get; }

        /// <summary>
        /// Unlike PropertyBag, ChildProcessBag has a setter, so the child bag can be replaced from
        /// outside.
        /// </summary>
        PropertyBag ChildProcessBag { get; set; }

        IProcess CurrentProcess { get; }

        IValueManager ValueManager { get; }

        bool CanGoBack { get; }

        bool IsExitProcess { get; }

        bool IsInOtherForm { get; set; }

        bool IsInPhotoProcess { get; set; }

        Device.Scanning.IScanner CurrentScanner { get; }

        void ProcessEvent(DynamicFormAction action, ManualResetEvent evt = null);

        /// <summary>
        /// Set the sub process back to the parent and process.
        /// </summary>
        Task<bool> ReturnToProcess(string process);

        /// <summary>
        /// Same signature as IValueManager.IsControlVisible on the ValueManager this interface also
        /// exposes.
        /// </summary>
        bool IsControlVisible(string controlName);

        /// <summary>
        /// Goes through the entire form's visibility state and validators to determine if the form is valid.
        /// </summary>
        /// <param name="defaultMessages"></param>
        /// <param name="vectorTitle"></param>
        /// <param name="soundType"></param>
        /// <returns></returns>
        Task<bool> ValidateForm(List<DynamicControlMessage> defaultMessages = null, VectorTitle vectorTitle = null, SoundType? soundType = null);

        void CheckThemeChange();

        void LocaleChange();

        /// <summary>
        /// Applies launch process or form based on a cold or warm start of the app.
        /// </summary>
        void ApplyConfigurationSettings();

        /// <summary>
        /// //clears ui event handlers.  the reason for this is that the garbage collector 
        /// doesn't clean up handlers for us.  We have to do it manually.
        /// </summary>
        void ControlUIHandlers(bool block = false);

        /// <summary>
        /// Flag for loading state.
        /// </summary>
        void SetLoadingState(bool state);

        void UpdateListEditingState(bool editingEnabled);

        /// <summary>
        /// Scanner state and scan view state are set separately, and only the scanner state can be
        /// read back.
        /// </summary>
        void SetScannerState(bool enabled);

        bool GetScannerState();

        void SetScanViewState(bool enabled);

        /// <summary>
        /// triggeredFromBackButton defaults to false, so calls not made from the back button can
        /// omit it.
        /// </summary>
        Task<HandlerResults> MoveBack(bool triggeredFromBackButton = false);

        #region Sandbox Property Bag
        /// <summary>
        /// A sandbox is registered with a full context but unregistered and looked up by its name
        /// alone.
        /// </summary>
        void RegisterSandbox(SandboxContext context);
        void UnregisterSandbox(string name);
        PropertyBag GetSandboxPropertyBag(string name);
        #endregion

    }
}
