/*
 * Contract for wrappers that create an Android View for a named control and keep it in step with
 * form data. They set visibility and enabled state from condition selectors, apply updates for the
 * properties they depend on, and reflect validity. Hook and CleanUp bracket their lifetime, and
 * HasControl answers by control name.
 */
using Android.Content;
using Android.Views;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IWrapper
    {
        string ControlName { get; }

        View Create(Context c);

        bool ApplyPadding { get; }

        bool SetTag(int index);

        bool SetControlVisbilityState(IConditionValueSelector propertyBag, ViewStates goneState = ViewStates.Gone, View view = null);

        bool SetControlEnabledState(IConditionValueSelector enabledEventArgs);

        void HandleControlEnabledUpdate(ControlEnabledEventArgs e);

        bool IsDependentOnProperty(string propertyName);

        void Update(PropertyBagChangedEventArgs changedEventArgs, DynamicFormViewModelShared sharedModel);

        void Hook();

        void CleanUp();

        void UpdateValidity(ControlValidityEventArgs validArgs);

        bool HasControl(string controlName);
    }
}
