/*
 * Shows a dynamic image control and loads the picture off the UI thread. CreateView returns an
 * empty DisposableImageView at once and queues ControlHelper.LoadImage on the thread pool. Update
 * queues the same load against the existing MainView, so every property change reloads the image.
 */
using System.Threading;
using Android.Content;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
  public class PelsaroImage : SimpleControlWrapper<DynamicImageControl, DisposableImageView>
  {
    public PelsaroImage(DynamicImageControl control)
      : base(control)
    {
    }

    protected override DisposableImageView CreateView(Context c)
    {
      DisposableImageView iv = new DisposableImageView(c)
      {
        ContentDescription = ControlName
      };
      DynamicFormViewModelShared vm = ViewModel;
      DynamicImageControl control = Control;
      // The worker lambda captures locals copied on the calling thread, not the properties
      // themselves.
      ThreadPool.QueueUserWorkItem(o => ControlHelper.LoadImage(iv, control, vm));
      return iv;
    }

    public override void Update(
      PropertyBagChangedEventArgs e,
      DynamicFormViewModelShared viewModel)
    {
      DynamicFormViewModelShared vm = ViewModel;
      DynamicImageControl control = Control;
      ThreadPool.QueueUserWorkItem(o => RunEventHandlerSafely(() => ControlHelper.LoadImage(this.MainView, control, vm)));
    }
  }
}
