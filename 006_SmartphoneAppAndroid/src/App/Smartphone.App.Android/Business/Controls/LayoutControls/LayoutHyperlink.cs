/*
 * Renders an underlined text link inside a dynamic form. Its text is the control's label, replaced
 * by the value of its metadata property when that value is present. Its colour comes from the
 * control's fore-colour rules, evaluated against the view model's property bag at creation and
 * again on Refresh. A click queues a DisplayContent action carrying the control name, and Update
 * rewrites the underlined text from the changed property value.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutHyperlink : SimpleLayoutWrapper<LayoutHyperlinkDefinition, HyperlinkView>, IRefreshControlHost
    {
        private HyperlinkView _tv;

        public LayoutHyperlink(LayoutHyperlinkDefinition Control, GravityFlags parentGravity, int spacing) : base(Control, parentGravity, spacing)
        {
            
        }

        protected override HyperlinkView CreateView(Context c)
        {
            var ctl = Control;
            var vm = ViewModel;
            // Width follows the control's constraints, with a 10-unit margin converted through
            // ConvertToPixels on every side.
            var lp = LayoutControlHelper.GetLayoutParams(ctl.Constraints);
            var margin = c.ConvertToPixels(10);
            lp.SetMargins(margin, margin, margin, margin);

            _tv = new HyperlinkView(c)
            {
                ContentDescription = ctl.ControlName,
                Tag = ctl.ControlName,
                LayoutParameters = lp
            };
            _tv.Gravity = GravityFlags.Start;
            _tv.TextAlignment = TextAlignment.ViewStart;

            // Without a view model or property bag the view gets no theme and no text, only the
            // click handler.
            if (vm?.PropertyBag != null)
            {
                // A colour is only looked up when conditions or a fixed ForeColor exist; a null
                // result falls back to the default theme colour.
                if ((ctl?.ForeColorConditions != null && ctl.ForeColorConditions.Any()) || !string.IsNullOrEmpty(ctl?.ForeColor))
                {
                    string chosenColor = ctl.GetForeColor(vm.PropertyBag);
                    if (chosenColor != null)
                    {
                        // Color.ParseColor throws if the chosen colour string cannot be parsed.
                        var color = Color.ParseColor(chosenColor);

                        _tv.Theme(FontProvider.MediumTypeface, color);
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

                var text = string.Empty;

                if (ctl != null)
                {
                    text = ctl.Label;

                    // A non-null metadata value overrides the label; a missing or null value keeps
                    // the label.
                    if (!string.IsNullOrEmpty(ctl.MetadataProperty))
                    {
                        var metadataValue = vm.PropertyBag[ctl.MetadataProperty];
                        if (metadataValue != null)
                        {
                            text = metadataValue.ToString();
                        }
                    }
                }

                // The underline span covers the whole text, from 0 to its length.
                var content = new SpannableString(text); 
                content.SetSpan(new UnderlineSpan(), 0, content.Length(), 0); 
                _tv.TextFormatted = content;
            }

            _tv.Click += LayoutHyperlink_Click;
            AddCleanup(() =>
            {
                _tv.Click -= LayoutHyperlink_Click;
            });

            return _tv;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var propertyVal = e.PropertyValue;

                // A null property value gives empty, underlined text.
                var content = new SpannableString(propertyVal != null ? propertyVal.ToString() : string.Empty);
                content.SetSpan(new UnderlineSpan(), 0, content.Length(), 0);
                MainView.TextFormatted = content;
            });
        }

        public void Refresh(IValueControl c, DynamicFormViewModelShared model)
        {
            // A definition of another type, or a null colour result, leaves the current colour
            // unchanged.
            string chosenColor = (c as LayoutHyperlinkDefinition)?.GetForeColor(model.PropertyBag);
            if (chosenColor != null)
            {
                var color = Color.ParseColor(chosenColor);

                _tv.Theme(FontProvider.MediumTypeface, color);
            }
        }

        private void LayoutHyperlink_Click(object sender, EventArgs args)
        {
            // The action runs on the thread pool, off the UI thread, and does nothing if ViewModel
            // is null when it runs.
            ThreadPool.QueueUserWorkItem(ob => {
                ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.DisplayContent)
                {
                    Identifier = ControlName
                }, null);
            });
        }
    }
}
