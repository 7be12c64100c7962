using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    /// <summary>
    /// Wraps a host control together with inner wrappers keyed by object, and passes tagging,
    /// state, updates and cleanup on to each inner wrapper.
    /// </summary>
    public class HostControlWrapper<TControlType, TViewType> : SimpleControlWrapper<TControlType, TViewType>
        where TControlType : DynamicControl
        where TViewType : View
    {
        private Dictionary<object, IControlWrapper> _innerControls = new Dictionary<object, IControlWrapper>();
        private readonly ViewStates _stateToUseToHideInnerControls = ViewStates.Gone;
        private readonly ViewStates _stateToUseToHideHostControl = ViewStates.Gone;

        protected HostControlWrapper(TControlType controlHost, ViewStates stateToUseToHideHostControls = ViewStates.Gone, ViewStates stateToUseToHideInnerControls = ViewStates.Gone)
            : base(controlHost)
        {
            _stateToUseToHideHostControl = stateToUseToHideHostControls;
            _stateToUseToHideInnerControls = stateToUseToHideInnerControls;
        }

        public Dictionary<object, IControlWrapper> Controls => _innerControls;

        public override bool SetTag(int index)
        {
            var i = 0;
            var isSet = base.SetTag(index);

            foreach (var ctrl in _innerControls)
            {
                // Inner tags start at (index + 1) * 10000, so host index 2 gives 30000, 30001 and
                // so on. They stay apart from other hosts while a host has fewer than 10000 inner
                // controls.
                if (ctrl.Value.SetTag(((index + 1) * 10000) + i))
                {
                    // The counter only moves when an inner wrapper actually took the numeric tag,
                    // so the numbers it uses have no gaps.
                    i++;
                }
            }

            // The result reflects only the host's own tag, not its inner controls.
            return isSet;
        }

        // this represents a case where this instance has 2 controls that can handle the same set of properties.
        // the overrriding instance would apply to the base instance and their respective children
        public override bool IsDependentOnProperty(string propertyName) =>
            _innerControls.Any(ic => ic.Value.IsDependentOnProperty(propertyName));

        /// <summary>
        /// Normally we can ignore the view wrapper that came from the configuration and the controlname, but in this case, the DynamicForm does not have a 
        /// view to construct, so we need to know if there is a control in the hierarchy that can be updated. This also has the side effect of not needing to 
        /// traverse the entire Form model tree a second time
        /// </summary>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public override bool HasControl(string controlName)
        {
            return _innerControls.Any(ic => ic.Value.HasControl(controlName));
        }

        public override bool SetControlEnabledState(IConditionValueSelector propertyBag)
        {
            var updatedEnabledState = false;
            foreach (var innerControl in Controls)
            {
                // The result is true if any inner control ended up enabled. The host's own view is
                // not evaluated here.
                updatedEnabledState |= innerControl.Value.SetControlEnabledState(propertyBag);
            }

            return updatedEnabledState;
        }

        public override bool SetControlVisbilityState(IConditionValueSelector propertyBag, ViewStates goneState = ViewStates.Gone, View view = null)
        {
            // The host is hidden with its own hide state and inner controls with theirs. The
            // return value only reports the host.
            var isVisible = SetControlsVisbility(Control, propertyBag, _stateToUseToHideHostControl);
            foreach (var control in _innerControls.Values)
            {
                control.SetControlVisbilityState(propertyBag, _stateToUseToHideInnerControls);
            }

            return isVisible;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            // Inner controls get the update first, and only those that own the changed control or
            // depend on the changed property.
            foreach (var ctrl in Controls.Where(c => c.Value.HasControl(e.ControlName) || c.Value.IsDependentOnProperty(e.PropertyName)))
            {
                ctrl.Value.Update(e, viewModel);
            }

            base.Update(e, viewModel);
        }

        public override void UpdateValidity(ControlValidityEventArgs validArgs)
        {
            foreach (var ctrl in Controls.Where(c => c.Value.HasControl(validArgs.ControlId)))
            {
                ctrl.Value.UpdateValidity(validArgs);
            }

            base.UpdateValidity(validArgs);
        }

        public override void Hook()
        {
            foreach (var ctrl in Controls)
            {
                ctrl.Value.Hook();
            }
        }

        public override void CleanUp()
        {
            // Base cleanup runs the registered cleanup actions before the inner wrappers are
            // cleaned.
            base.CleanUp();
            foreach (var ctrl in _innerControls.Values)
            {
                ctrl.CleanUp();
            }

            // A fresh dictionary means a second CleanUp does not clean the same inner wrappers
            // again. Anyone holding the old Controls reference keeps the old entries.
            _innerControls = new Dictionary<object, IControlWrapper>();
        }
    }
}
