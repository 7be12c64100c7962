/*
 * Shows the label controls nested in a carousel control as pages of a pager with an indicator.
 * CreateView passes only the inner controls that are DynamicLabelControl, together with the view
 * model, to a PagerLabelAdapter. Update regenerates the labels from the current process and marks
 * each page whose MetadataProperty matches the changed property. It then tells the view that a
 * child changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Java.Interop;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Android.Graphics.Drawables;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
  public class PelsaroLabelCarousel : HostControlWrapper<DynamicLabelCarouselControl, PagerViewWithIndicatorView>
  {
    public PelsaroLabelCarousel(
      DynamicLabelCarouselControl controlHost,
      ViewStates stateToUseToHideHostControls = ViewStates.Gone,
      ViewStates stateToUseToHideInnerControls = ViewStates.Gone)
      : base(controlHost, stateToUseToHideHostControls, stateToUseToHideInnerControls)
    {
    }

    protected override PagerViewWithIndicatorView CreateView(Context c)
    {
      // ToList makes a new list when the view is built, so the adapter gets that list rather than
      // the control's own collection.
      PagerLabelAdapter pagerLabelAdapter = new PagerLabelAdapter(c, Enumerable.OfType<DynamicLabelControl>((IEnumerable) this.Control.InnerControls).ToList<DynamicLabelControl>(), this.ViewModel);
      return new PagerViewWithIndicatorView(c, (PagerLabelAdapter) pagerLabelAdapter)
      {
        Tag = (Java.Lang.Object) this.ControlName,
        ContentDescription = this.ControlName
      };
    }

    public override void Update(
      PropertyBagChangedEventArgs e,
      DynamicFormViewModelShared viewModel)
    {
      this.RunEventHandlerSafely((Action) (() =>
      {
        DynamicLabelCarouselControl control = this.Control;
        if (control != null)
        {
          // Labels are regenerated on every property change, before the check for modified pages,
          // with only the current process in the evaluation context.
          control.GenerateLabels(EvaluationContext.Create((IProcessBase) viewModel.CurrentProcess, (IProcess) null, (Newtonsoft.Json.Linq.JToken) null));
          for (int index = 0; index < control.InnerControls.Count; ++index)
          {
            // One change marks every page bound to the same property, so several pages can be
            // marked at once.
            if (control.InnerControls[index].MetadataProperty == e.PropertyName)
              this.MainView.SetIndicatorAsModified(index);
          }
        }
        // Called even when the control is null.
        this.MainView.ChildUpdated();
      }));
    }
  }
}
