/*
 * Tracks validity, visibility and enabled state of form controls for an associated process.
 * Property bag changes come in through HandleBagPropertyChange, while EvaluateValidity,
 * CheckVisibility and EvaluateFormState recompute state. Listeners learn of changes through four
 * events: visibility, validity, enabled state and a required refresh.
 */
using System;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.DynamicForms
{
    public interface IValueManager
    {
        bool AreControlsValid();

        IValidator GetFailingValidator();

        /// <summary>
        /// Associate a process with the value manager instance.
        /// </summary>
        void AssociateProcess(IProcess process); 

        void HandleBagPropertyChange(PropertyBagChangedEventArgs e);

        void EvaluateValidity(string propertyName, object value, bool forceDisplay);

        void EvaluateFormState(FormState currentFormState);

        bool IsControlVisible(string controlName);

        bool IsFormErrored { get; }
        void EnableFormErrorMode();

        void CheckVisibility();

        void TriggerFailingValidators();

        event EventHandler VisibilityStateChanged;

        event EventHandler<ControlValidityEventArgs> ValidityChanged;

        event EventHandler<ControlEnabledEventArgs> EnabledChanged;

        event EventHandler<ControlRefreshEventArgs> RefreshRequired;
    }
}
