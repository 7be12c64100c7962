/*
 * Shows an image view whose picture is loaded by ControlHelper.LoadImage on the thread pool, once
 * when the view is created and again on each property change. Both calls use the control
 * definition and view model.
 */
using System.Threading;
using Android.Content;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutImage : SimpleLayoutWrapper<LayoutImageDefinition, DisposableImageView>
    {
        public LayoutImage(LayoutImageDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing)
        {

        }

        protected override DisposableImageView CreateView(Context c)
        {
            var vm = ViewModel;
            var model = Control;

            // With no constraints the image fills its parent in both directions, not only in
            // width.
            var lp = LayoutControlHelper.GetLayoutParams(model.Constraints, LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            var iv = new DisposableImageView(c)
            {
                ContentDescription = ControlName,
                LayoutParameters = lp
            };

            // The view is returned before the image is loaded; loading finishes later on a worker
            // thread.
            ThreadPool.QueueUserWorkItem(o => ControlHelper.LoadImage(iv, model, vm));
            return iv;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            // The view model and definition are read before queuing, so the load uses the values
            // current at this call.
            var vm = ViewModel;
            var model = Control;

            ThreadPool.QueueUserWorkItem(o =>
            {
                RunEventHandlerSafely(() =>
                {
                    ControlHelper.LoadImage(MainView, model, vm);
                });
            });
        }
    }
}
