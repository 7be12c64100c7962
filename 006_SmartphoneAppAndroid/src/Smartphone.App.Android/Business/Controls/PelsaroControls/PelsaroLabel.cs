/*
 * Renders a dynamic label control as a horizontal layout holding a value TextView and, when the
 * control has label text, a header TextView. CreateView either reuses views from a view cache
 * supplied by the context, keyed by ControlIdObject, or builds and arranges them from the
 * control's font, padding and alignment settings. It then fills text and colour from the view
 * model's property bag and stores newly built views in the cache. Update and Refresh later re-read
 * the property bag; Update posts its work through the Handler made in CreateView, so CreateView
 * has to run first.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Java.Interop;
using Android.Graphics;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
  public class PelsaroLabel : 
    SimpleControlWrapper<DynamicLabelControl, global::Android.Views.View>,
    IRefreshControlHost
  {
    /// <summary>
    /// Created in CreateView with no looper argument, so it is bound to that thread's looper and
    /// Update's posted work runs there.
    /// </summary>
    private Handler _handler;
    private TextView _labelHeader;
    private TextView _labelMain;

    public TextView LabelHeader => this._labelHeader;

    public TextView LabelMain => this._labelMain;

    public global::Android.Views.View LabelView => this.MainView;

    public PelsaroLabel(DynamicLabelControl control)
      : base(control)
    {
    }

    protected override global::Android.Views.View CreateView(Context c)
    {
      this._handler = new Handler();
      DynamicLabelControl control = this.Control;
      DynamicFormViewModelShared viewModel = this.ViewModel;
      IViewCache viewCache;
      if (this.ControlIdObject != null)
      {
        // Caching applies only when the control has an id object and the context is itself an
        // enabled IViewCache; otherwise every call builds fresh views.
        viewCache = c is IViewCache entry && entry.Enabled ? entry : (IViewCache) null;
      }
      else
        viewCache = (IViewCache) null;
      IViewCache cache = viewCache;
      LinearLayout linearLayout;
      // A cached object that is not a CachedViews counts as a miss and the views are rebuilt.
      PelsaroLabel.CachedViews cachedViews = cache?.Get(this.ControlIdObject) as PelsaroLabel.CachedViews;
      if (cachedViews != null)
      {
        // The reused layout is detached from its old parent first, because Android refuses to add
        // a view that already has a parent.
        linearLayout = cachedViews.Layout;
        this._labelHeader = cachedViews.LabelHeader;
        this._labelMain = cachedViews.LabelMain;
        (linearLayout.Parent as ViewGroup)?.RemoveView((global::Android.Views.View) linearLayout);
      }
      else
      {
        // Without a control this layout stays empty, and the text and colour steps below are
        // skipped.
        linearLayout = new LinearLayout(c)
        {
          Orientation = Orientation.Horizontal,
          Tag = ((DynamicControl) control)?.ControlName
        };
        if (control != null)
        {
          this._labelMain = new TextView(c)
          {
            LayoutParameters = new ViewGroup.LayoutParams(-1, -2),
            Tag = ((DynamicControl) control).ControlName,
            ContentDescription = ((DynamicControl) control).ControlName,
            TextSize = FontProvider.GetAdjustedFontSize(control.FontSize),
            TextDirection = TextDirection.Locale
          };
          TextView labelMain = this._labelMain;
          Context context = c;
          int? verticalPaddingDp = control.VerticalPaddingDp;
          // Vertical padding defaults to 8 when the control gives none, is converted by
          // ConvertToPixels, and is applied above and below both TextViews.
          int pixels = context.ConvertToPixels(verticalPaddingDp ?? 8);
          labelMain.SetPadding(0, pixels, 0, pixels);
          // Bold takes precedence over medium, and the standard typeface is used when neither flag
          // is set.
          this._labelMain.Theme(control.UseBoldFont ? FontProvider.BoldTypeface : (control.UseMediumFont ? FontProvider.MediumTypeface : FontProvider.StandardTypeface), new Color?());
          bool valueOnLeft = control.ValueOnLeft;
          bool flag = false;
          if (!string.IsNullOrEmpty(((DynamicControl) control).Label))
          {
            this._labelHeader = new TextView(c)
            {
              TextSize = FontProvider.GetAdjustedFontSize(control.FontSize),
              TextDirection = TextDirection.Locale
            };
            this._labelHeader.Theme(!control.DisplayHeadingInBold ? (!control.DisplayHeadingInMedium ? FontProvider.StandardTypeface : FontProvider.MediumTypeface) : FontProvider.BoldTypeface, new Color?());
            // The header also gets the padding on its right side, which spaces it from the value.
            this._labelHeader.SetPadding(0, pixels, pixels, pixels);
            this._labelHeader.Text = ((DynamicControl) control).Label;
            // With ValueOnLeft the value goes before the header and every alignment setting below
            // is ignored; flag records that both views are already added.
            if (valueOnLeft)
            {
              linearLayout.AddView((global::Android.Views.View) this._labelMain);
              linearLayout.AddView((global::Android.Views.View) this._labelHeader);
              flag = true;
            }
          }
          // Reached when there is no header or when the value is not on the left.
          if (!flag)
          {
            // Center wins over AlignRight, and either one routes through AdjustAlignment.
            if (control.Center)
              this.AdjustAlignment(c, linearLayout, LabelAlign.Center);
            else if (control.AlignRight)
            {
              this._labelMain.Gravity = GravityFlags.End;
              // Without AlignHeaderRight only the value text is end-aligned, and both views are
              // added directly with the header first.
              if (control.AlignHeaderRight)
                this.AdjustAlignment(c, linearLayout, LabelAlign.Right);
              else
              {
                if (this._labelHeader != null)
                  linearLayout.AddView((global::Android.Views.View) this._labelHeader);
                linearLayout.AddView((global::Android.Views.View) this._labelMain);
              }
            }
            else
            {
              if (this._labelHeader != null)
                linearLayout.AddView((global::Android.Views.View) this._labelHeader);
              linearLayout.AddView((global::Android.Views.View) this._labelMain);
            }
          }
        }
      }
      // Runs for both cached and freshly built views, so reused views also show current text and
      // colour.
      if (control != null)
      {
        string foreColor1 = control.GetForeColor((IConditionValueSelector) viewModel.PropertyBag);
        Color? nullable = new Color?();
        if (!string.IsNullOrEmpty(foreColor1))
        {
          // Color.ParseColor throws on a string it cannot parse; an empty colour leaves both
          // TextViews' existing colours unchanged.
          nullable = new Color?(Color.ParseColor(foreColor1));
          this._labelMain.SetTextColor(nullable.GetValueOrDefault());
        }
        PropertyMetadata metadata = ((DynamicControl) control).Metadata;
        object obj;
        // The text is empty unless metadata exists and the bag holds MetadataProperty; a value
        // that is found is formatted by the metadata.
        this._labelMain.Text = metadata != null && viewModel?.PropertyBag != null && viewModel.PropertyBag.TryGetValue(((DynamicControl) control).MetadataProperty, out obj) ? metadata.FormatValue(obj) : string.Empty;
        if (this._labelHeader != null && nullable.HasValue)
          this._labelHeader.SetTextColor(nullable.GetValueOrDefault());
      }
      // Only freshly built views are cached, together with the header and value fields they were
      // built into.
      if (cachedViews == null && cache != null)
      {
        PelsaroLabel.CachedViews cs = new PelsaroLabel.CachedViews();
        cs.Layout = linearLayout;
        cs.LabelHeader = this._labelHeader;
        cs.LabelMain = this._labelMain;
        cache.Add(this.ControlIdObject, (object) cs);
      }
      return (global::Android.Views.View) linearLayout;
    }

    public override void Update(
      PropertyBagChangedEventArgs e,
      DynamicFormViewModelShared viewModelDoNotCapture)
    {
      // Runs 100 ms later on the handler's thread and reads Control and ViewModel at that time,
      // ignoring the view model argument.
      this._handler.PostDelayed((Action) (() => this.RunEventHandlerSafely((Action) (() =>
      {
        DynamicLabelControl control = this.Control;
        DynamicFormViewModelShared viewModel = this.ViewModel;
        // Does nothing if no value TextView was built or any input is missing when the delayed
        // work runs.
        if (e == null || control == null || viewModel == null || this._labelMain == null)
          return;
        PropertyMetadata metadata = ((DynamicControl) control).Metadata;
        // A null PropertyValue in the event clears the text; otherwise the bag, not
        // e.PropertyValue, supplies the value to format.
        if (e.PropertyValue != null && metadata != null && !string.IsNullOrEmpty(((DynamicControl) control).MetadataProperty))
        {
          object obj = viewModel.PropertyBag?[((DynamicControl) control).MetadataProperty];
          this._labelMain.Text = obj != null ? metadata.FormatValue(obj) : string.Empty;
        }
        else
          this._labelMain.Text = string.Empty;
        // An empty colour keeps the last colour set rather than resetting it.
        string foreColor = viewModel.PropertyBag != null ? control.GetForeColor((IConditionValueSelector) viewModel.PropertyBag) : (string) null;
        if (string.IsNullOrEmpty(foreColor))
          return;
        Color color = Color.ParseColor(foreColor);
        this._labelMain.SetTextColor(color);
        this._labelHeader?.SetTextColor(color);
      }))), 100L);
    }

    /// <summary>
    /// Returns control.Label, possibly null, when the property, metadata or bag is missing; e.g.
    /// Label "Total" with a value formatted as "5" gives "Total 5", or "5 Total" with ValueOnLeft.
    /// </summary>
    public static string FormatLabelText(
      DynamicControl control,
      PropertyMetadata md,
      IConditionValueSelector pb)
    {
      if (control == null)
        return string.Empty;
      bool flag1 = false;
      DynamicLabelControl dynamicLabelControl = control as DynamicLabelControl;
      if (dynamicLabelControl != null)
        flag1 = dynamicLabelControl.ValueOnLeft;
      if (!string.IsNullOrEmpty(control.MetadataProperty) && md != null && pb != null)
      {
        if (flag1)
        {
          if (!string.IsNullOrEmpty(control.Label))
            return string.Intern(string.Format("{0} {1}", (object) md.FormatValue(pb[control.MetadataProperty]), (object) control.Label));
          return md.FormatValue(pb[control.MetadataProperty]);
        }
        if (!string.IsNullOrEmpty(control.Label))
          return string.Format("{0} {1}", (object) control.Label, (object) md.FormatValue(pb[control.MetadataProperty]));
        return md.FormatValue(pb[control.MetadataProperty]);
      }
      return control.Label;
    }

    /// <summary>
    /// Nests the header and the value in a new wrap-content row, so the outer layout's gravity
    /// (centre or end) positions them as one group; each TextView also takes that gravity.
    /// </summary>
    private void AdjustAlignment(Context c, LinearLayout layout, LabelAlign alignment)
    {
      GravityFlags gravity = alignment == LabelAlign.Center ? GravityFlags.CenterHorizontal : GravityFlags.End;
      layout.SetGravity(gravity);
      this._labelMain.Gravity = gravity;
      LinearLayout linearLayout = new LinearLayout(c)
      {
        Orientation = Orientation.Horizontal,
        LayoutParameters = new ViewGroup.LayoutParams(-2, -2)
      };
      if (this._labelHeader != null)
      {
        this._labelHeader.Gravity = gravity;
        linearLayout.AddView((global::Android.Views.View) this._labelHeader);
      }
      linearLayout.AddView((global::Android.Views.View) this._labelMain);
      layout.AddView((global::Android.Views.View) linearLayout);
    }

    /// <summary>
    /// Recolours only and leaves text alone; non-label controls and empty colours are ignored.
    /// </summary>
    public void Refresh(IValueControl c, DynamicFormViewModelShared model)
    {
      this.RunEventHandlerSafely((Action) (() =>
      {
        if (!(c is DynamicLabelControl dynamicLabelControl))
          return;
        string foreColor = dynamicLabelControl.GetForeColor((IConditionValueSelector) model.PropertyBag);
        if (string.IsNullOrEmpty(foreColor))
          return;
        Color color = Color.ParseColor(foreColor);
        this._labelMain?.SetTextColor(color);
        this._labelHeader?.SetTextColor(color);
      }));
    }

    /// <summary>
    /// Holds the views per control id so a later CreateView can reuse the same layout and
    /// TextViews.
    /// </summary>
    private class CachedViews
    {
      public LinearLayout Layout;
      public TextView LabelHeader;
      public TextView LabelMain;
    }
  }
}
