/*
 * Extends the single-control wrapper into a host that owns child wrappers in Controls. It forwards
 * tagging, visibility, enabled state, updates, validity, hooking and cleanup to those children.
 * The host's own definition drives only its visibility and its base calls; dependency and name
 * checks look at the children alone. CleanUp runs the host's actions, then each child's, and then
 * drops the children.
 */
using Android.Views;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class HostLayoutWrapper<TControlType, TViewType> : SimpleLayoutWrapper<TControlType, TViewType>
        where TControlType : LayoutControlDefinition
        where TViewType : View
    {
        private readonly ViewStates _stateToUseToHideInnerControls = ViewStates.Gone;
        private readonly ViewStates _stateToUseToHideHostControl = ViewStates.Gone;
        private Dictionary<object, ILayoutWrapper> _innerControls = new Dictionary<object, ILayoutWrapper>();

        protected HostLayoutWrapper(TControlType controlHost, GravityFlags parentGravity, int spacing, ViewStates stateToUseToHideHostControls = ViewStates.Gone, ViewStates stateToUseToHideInnerControls = ViewStates.Gone) : base(
            controlHost, parentGravity, spacing)
        {
            _stateToUseToHideHostControl = stateToUseToHideHostControls;
            _stateToUseToHideInnerControls = stateToUseToHideInnerControls;
        }

        public Dictionary<object, ILayoutWrapper> Controls
        {
            get
            {
                return _innerControls;
            }
        }

        public override bool SetTag(int index)
        {
            int count = 0;

            bool added = base.SetTag(index);

            foreach (var child in _innerControls)
            {
                // Children get tags from a block per host index: (index + 1) * 10000 plus a count
                // that advances only when a child actually set a tag. For index 2 the children
                // take 30000, 30001 and so on. Only the host's own result is returned.
                if (child.Value.SetTag(((index + 1) * 10000) + count))
                {
                    count++;
                }
            }

            return added;
        }

        public override bool IsDependentOnProperty(string propertyName)
        {
            // This override replaces the base check, so the host's own MetadataProperty and
            // ControlName are not consulted, only its children's.
            return _innerControls.Any(ic => ic.Value.IsDependentOnProperty(propertyName));
        }

        public override bool HasControl(string controlName)
        {
            return _innerControls.Any(ic => ic.Value.HasControl(controlName));
        }

        public override bool SetControlEnabledState(IConditionValueSelector propertyBag)
        {
            bool enabled = false;

            foreach (var inner in Controls)
            {
                // True when any child ends up enabled. The host's own view is not touched by this
                // override.
                enabled |= inner.Value.SetControlEnabledState(propertyBag);
            }

            return enabled;
        }

        public override bool SetControlVisbilityState(IConditionValueSelector propertyBag, ViewStates goneState = ViewStates.Gone, View view = null)
        {
            // The host is evaluated first with its own condition and its result is returned. The
            // children's results are ignored.
            bool hostVisbility = SetControlsVisbility(Control, propertyBag, _stateToUseToHideHostControl, view);

            foreach (var ic in _innerControls.Values)
            {
                ic.SetControlVisbilityState(propertyBag, _stateToUseToHideInnerControls);
            }

            return hostVisbility;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            // Only children that name e.ControlName or depend on e.PropertyName get the update,
            // and this happens before the base handler runs.
            foreach (var listener in Controls.Where(c => c.Value.HasControl(e.ControlName) || c.Value.IsDependentOnProperty(e.PropertyName)))
            {
                listener.Value.Update(e, viewModel);
            }

            base.Update(e, viewModel);
        }

        public override void UpdateValidity(ControlValidityEventArgs validArgs)
        {
            foreach (var ctl in Controls.Where(c => c.Value.HasControl(validArgs.ControlId)))
            {
                ctl.Value.UpdateValidity(validArgs);
            }

            base.UpdateValidity(validArgs);
        }

        public override void Hook()
        {
            // Only the children are hooked; the base Hook is not called.
            foreach (var c in Controls)
            {
                c.Value.Hook();
            }
        }

        public override void CleanUp()
        {
            base.CleanUp();

            foreach (var child in _innerControls.Values)
            {
                child.CleanUp();
            }

            // A fresh dictionary replaces the old one, so the cleaned children are no longer
            // reachable through Controls.
            _innerControls = new Dictionary<object, ILayoutWrapper>();
        }
    }
}
