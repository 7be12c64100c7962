/*
 * Builds a horizontal row for a dynamic icon-label control, with an optional image followed by a
 * label. The constructor wraps the same control in a PelsaroLabel, whose Create call produces the
 * text part. CreateView adds the image only if one resolves, then adds that label view, switches
 * both of the label's TextViews to the medium typeface and left-aligns them. Update passes each
 * property change to the inner label, which refreshes its own text and colour, so the row keeps no
 * text state of its own.
 */
using System;
using Android.Content;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Android.Views;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Java.Lang;
using Android.Graphics;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
  public class PelsaroIconLabel : SimpleControlWrapper<DynamicIconLabelControl, LinearLayout>
  {
    /// <summary>
    /// Inner label built from this wrapper's control; it owns the TextViews this row shows and
    /// updates.
    /// </summary>
    private PelsaroLabel _label;

    public PelsaroIconLabel(DynamicIconLabelControl control)
      : base(control)
    {
      this._label = new PelsaroLabel(control);
    }

    protected override LinearLayout CreateView(Context context)
    {
      DynamicIconLabelControl control = this.Control;
      LinearLayout linearLayout = new LinearLayout(context);
      // -1 and -2 are MATCH_PARENT and WRAP_CONTENT, so the row fills the parent's width and wraps
      // its content's height.
      linearLayout.LayoutParameters = (ViewGroup.LayoutParams) new LinearLayout.LayoutParams(-1, -2);
      linearLayout.Tag = (Java.Lang.Object) this.ControlName;
      linearLayout.Orientation = Orientation.Horizontal;
      if (!string.IsNullOrEmpty(control.ImageName))
      {
        // The image is skipped when the name is empty or GetImage returns null, which leaves a
        // text-only row.
        Drawable image = SimpleControlWrapper<DynamicIconLabelControl, LinearLayout>.GetImage(context, control.ImageName, control.SourceImageFromIsolatedStorage);
        if (image != null)
        {
          ResizableImageView resizableImageView = new ResizableImageView(context);
          // Wrap width and match height; AdjustViewBounds below keeps the aspect ratio as the
          // image follows the row's height.
          resizableImageView.LayoutParameters = (ViewGroup.LayoutParams) new LinearLayout.LayoutParams(-2, -1)
          {
            Gravity = GravityFlags.CenterVertical
          };
          resizableImageView.SetImageDrawable(image);
          resizableImageView.SetAdjustViewBounds(true);
          linearLayout.AddView((View) resizableImageView);
        }
      }
      View view = this._label.Create(context);
      if (view != null)
      {
        view.LayoutParameters = (ViewGroup.LayoutParams) new LinearLayout.LayoutParams(-1, -2)
        {
          Gravity = GravityFlags.CenterVertical
        };
        // Replaces the typeface PelsaroLabel chose from the control's bold and medium flags, so
        // both texts use the medium font here.
        this._label.LabelMain?.Theme(FontProvider.MediumTypeface, new Color?());
        this._label.LabelHeader?.Theme(FontProvider.MediumTypeface, new Color?());
        // Clears the tag on the label view so that only the outer row, tagged above, carries the
        // control name.
        view.Tag = (Java.Lang.Object) null;
        if (this._label.LabelMain != null)
          this._label.LabelMain.Gravity = GravityFlags.Left;
        if (this._label.LabelHeader != null)
          this._label.LabelHeader.Gravity = GravityFlags.Left;
        linearLayout.AddView(view);
      }
      return linearLayout;
    }

    public override void Update(
      PropertyBagChangedEventArgs e,
      DynamicFormViewModelShared viewModel)
    {
      this.RunEventHandlerSafely((Action) (() => this._label.Update(e, viewModel)));
    }
  }
}
