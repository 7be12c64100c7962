/*
 * Shows an underlined, clickable label whose text is the bag value under the control's metadata
 * property when that value is non-null, otherwise the control's label. Its colour comes from the
 * control's foreground colour, which may depend on bag conditions. Tapping it queues a Pressed
 * action for this control on the thread pool. Update replaces the text with the changed property
 * value, and Refresh applies the colour again from the current bag.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;


namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
	public class PelsaroHyperlink : SimpleControlWrapper<DynamicHyperlinkControl, HyperlinkView>, IRefreshControlHost
	{
		public PelsaroHyperlink(DynamicHyperlinkControl Control) : base(Control)
		{
			
		}

		/// <summary>
		/// Kept so Refresh can theme the view created here.
		/// </summary>
		private HyperlinkView _tv;

		protected override HyperlinkView CreateView(Context c)
		{
			var control = Control; var viewModel = ViewModel;
			_tv = new HyperlinkView(c)
			{
				ContentDescription = control.ControlName,
				Tag = control.ControlName,
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			};
			
			// A FontSize of 0 or less falls back to the default font size; both paths go through
			// the same adjustment.
			_tv.SetTextSize(ComplexUnitType.Sp, control.FontSize > 0 ? FontProvider.GetAdjustedFontSize(control.FontSize) : FontProvider.GetAdjustedFontSize(Smartphone.Core.Business.Configuration.Controls.FontSizeHelper.GetDefaultFontSize()));
			// Padding defaults to 8 dp when VerticalPaddingDp is null and is applied to top and
			// bottom only.
			var padding = (int)c.ConvertToPixels(control.VerticalPaddingDp ?? 8);
			_tv.SetPadding(0, padding, 0, padding);
			
			if (control.Center)
			{
				_tv.Gravity = GravityFlags.CenterHorizontal;
			}
			else
			{
				_tv.Gravity = global::Android.Views.GravityFlags.Start;
				_tv.TextAlignment = TextAlignment.ViewStart;
			}

			if (viewModel?.PropertyBag != null)
            {
                global::Android.Text.SpannableString text;
                if ((control?.ForeColorConditions != null && control.ForeColorConditions.Any()) || !string.IsNullOrEmpty(control.ForeColor))
                {
                    // GetForeColor may return null, for example when no condition matches, and
                    // then the view is themed without a colour.
                    var fore = control.GetForeColor(viewModel.PropertyBag);
                    if (fore != null)
                    {
                        var foreColor = global::Android.Graphics.Color.ParseColor(fore);
	                    _tv.Theme(FontProvider.MediumTypeface, foreColor);
                    }
                    else
                    {
	                    _tv.Theme(FontProvider.MediumTypeface);	
                    }
                }
                else
                {
	                _tv.Theme(FontProvider.MediumTypeface);	
                }

                var label = String.Empty;
                if (control != null)
                {
                    label = control.Label;
                    if (!string.IsNullOrEmpty(control.MetadataProperty))
                    {
                        var value = viewModel.PropertyBag[control.MetadataProperty];
                        // A non-null bag value replaces the label; a null value or an empty
                        // metadata property keeps the label.
                        if (value != null) label = value.ToString();
                    }
                }

                text = new global::Android.Text.SpannableString(label);
                // Underline covers the whole string; an empty label gives an empty span range.
                text.SetSpan(new global::Android.Text.Style.UnderlineSpan(), 0, text.Length(), 0);
                _tv.TextFormatted = text;
            }

            _tv.Click += MTabTitleClick;
            AddCleanup(() => _tv.Click -= MTabTitleClick);
            return _tv;
		}

        private void MTabTitleClick(object sender, EventArgs args)
        {
	        ThreadPool.QueueUserWorkItem(ob =>
	        {
		        // Raised off the UI thread; the view model is read inside the work item and
		        // nothing is sent if it is null.
		        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.Pressed) { Identifier = ControlName });
	        });
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                // A null value gives an empty, still-underlined text instead of falling back to
                // the label.
                var str = e.PropertyValue != null ? e.PropertyValue.ToString() : String.Empty;
                var text = new global::Android.Text.SpannableString(str);
                text.SetSpan(new global::Android.Text.Style.UnderlineSpan(), 0, text.Length(), 0);
                MainView.TextFormatted = text;
            });
        }

        public void Refresh(IValueControl c, DynamicFormViewModelShared model)
        {
            // re-apply the fore color
            if ((c as DynamicHyperlinkControl)?.GetForeColor(model.PropertyBag) is { } foreColor)
            {
                var fore = global::Android.Graphics.Color.ParseColor(foreColor);
                _tv.Theme(FontProvider.MediumTypeface, fore);
            }
        }
	}
}
