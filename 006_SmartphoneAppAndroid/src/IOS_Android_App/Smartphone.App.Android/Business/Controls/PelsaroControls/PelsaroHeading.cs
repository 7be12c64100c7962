/*
 * Displays a heading text computed by the control from the whole property bag, using the medium or
 * bold typeface and an optional hex foreground colour. Update evaluates the heading again on every
 * bag change it receives and replaces the text.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroHeading : SimpleControlWrapper<DynamicHeadingControl, TextView>
    {
        public PelsaroHeading(DynamicHeadingControl control) : base(control)
        {
            
        }

        protected override TextView CreateView(Context c)
        {
            var control = Control; var viewModel = ViewModel;
            var view = new TextView(c)
            {
                ContentDescription = control.ControlName,
                Text = control.GetHeading(Smartphone.Core.Business.DynamicForms.EvaluationContext.FromBag(viewModel.PropertyBag)),
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                TextSize = FontProvider.GetAdjustedFontSize(control.FontSize),
                TextAlignment = control.Center ? TextAlignment.Center : TextAlignment.ViewStart,
                TextDirection = TextDirection.Locale,
            };

            // Apply theming with appropriate fonts based on control settings
            var typeface = control.UseBoldFont ? FontProvider.BoldTypeface : FontProvider.MediumTypeface;
            // Theme is applied before the foreground colour so the explicit colour set below takes
            // precedence.
            view.Theme(typeface);

            // apply forecolor if present
           var fore = control.ForeColor;
            if (!string.IsNullOrEmpty(fore))
            {
                // ParseColor throws for a string it cannot read as a colour; only null or empty
                // skip the colour.
                var foreColor = global::Android.Graphics.Color.ParseColor(fore!);
                view.SetTextColor(foreColor);
            }

            return view;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
                MainView.Text = Control?.GetHeading(Smartphone.Core.Business.DynamicForms.EvaluationContext.FromBag(viewModel.PropertyBag))
            );
        }
    }
}
