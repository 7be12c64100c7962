/*
 * Contract for renderers that build a ControlRender from page options and the shared dynamic form
 * view model.
 */
using Android.Content;
using Android.Views;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Providers;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface IFlexiRenderer
    {
        ControlRender Render(PageOptions options, IDynamicFormViewModelShared vm);
    }
}
