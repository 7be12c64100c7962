/*
 * Contract for hosts that refresh one value control against the shared dynamic form view model.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using View = Android.Views.View;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IRefreshControlHost
    {
        void Refresh(IValueControl c, DynamicFormViewModelShared model);
    }
}
