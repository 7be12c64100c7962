/*
 * Shows an enlarged CheckBox inside a horizontal LinearLayout, bound both ways to a boolean
 * property-bag entry. The initial checked state is parsed from the bag. A user toggle writes the
 * new value back and raises CheckboxItemSelected on a thread-pool thread. Bag changes arriving
 * through Update set the box while _isUpdatingFromBag is true, so the change handler does not echo
 * them back. SetControlEnabledState switches whether the box accepts taps.
 */
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using CheckBox = Android.Widget.CheckBox;
using View = Android.Views.View;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutCheckbox : SimpleLayoutWrapper<LayoutCheckboxDefinition, View>
    {
        private CompoundButton _button;
        /// <summary>
        /// Set only while Update assigns Checked; the CheckedChange handler runs synchronously
        /// inside that setter and returns early while the flag is true.
        /// </summary>
        private bool _isUpdatingFromBag;

        public LayoutCheckbox(LayoutCheckboxDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing)
        {
        }

        protected override View CreateView(Context c)
        {
            var control = Control;
            var model = ViewModel;

            _button = new CheckBox(c)
            {
                ContentDescription = control.ControlName,
            };

            // Scaling enlarges only the drawing; layout still measures the unscaled box, so the
            // enlarged box can extend past its measured bounds.
            float scale = 1.5f;
            _button.ScaleX = scale;
            _button.ScaleY = scale;

            var layoutParams = LayoutControlHelper.GetLayoutParams(control.Constraints, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            var smallPadding = c.ConvertToPixels(10);

            _button.LayoutParameters = layoutParams;
            // Unchecked tint is BoxColor or the theme's ButtonColor; checked tint is TickColor or
            // the theme's Highlight.
            var inner = new ColorBuilder(!string.IsNullOrEmpty(control.BoxColor) ? Color.ParseColor(control.BoxColor) : ThemeProvider.ButtonColor)
                .WhenChecked(!string.IsNullOrEmpty(control.TickColor) ? Color.ParseColor(control.TickColor) : ThemeProvider.Highlight)
                .Build();
            _button.ButtonTintList = inner;
            var value = false;

            // The bag value's ToString goes through bool.TryParse, so "True" or "true" checks the
            // box; a missing, null or non-boolean value leaves it unchecked.
            if (control.MetadataProperty != null)
                if (model?.PropertyBag[control.MetadataProperty] is { } width)
                    bool.TryParse(width.ToString(), out value);
            
            _button.Checked = value;

            _button.CheckedChange += OnCheckedChange;

            // Detaching the handler on cleanup stops a released wrapper from reacting to events on
            // this button.
            AddCleanup(() =>
            {
                _button.CheckedChange -= OnCheckedChange;
            });

            var layout = new LinearLayout(c)
            {
                Orientation = Orientation.Horizontal,
            };

            layout.AddView(_button);
            return layout;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                // Null or non-boolean values are ignored; Checked is set only when it differs, so
                // an unchanged value raises no change event.
                if (e.PropertyValue != null && bool.TryParse(e.PropertyValue.ToString(), out var isChecked))
                {
                    if (_button != null && _button.Checked != isChecked)
                    {
                        _isUpdatingFromBag = true;
                        try
                        {
                            _button.Checked = isChecked;
                        }
                        finally
                        {
                            _isUpdatingFromBag = false;
                        }
                    }
                }
            });
        }
        
        public override bool SetControlEnabledState(IConditionValueSelector propertyBag)
        {
            var control = Control;
            
            if(control == null)
                return false;

            if (MainView == null) return false;

            // A null EnabledCondition means enabled; Clickable false only blocks taps and does not
            // change the box's appearance.
            var enabled = control.EnabledCondition == null || control.EnabledCondition.Evaluate(EvaluationContext.FromSelector(propertyBag));

            _button.Clickable = enabled;

            return enabled;
        }

        private void OnCheckedChange(object? sender, CompoundButton.CheckedChangeEventArgs args)
        {
            if (_isUpdatingFromBag) return;

            // Perform the data processing on a worker thread
            ThreadPool.QueueUserWorkItem(ob =>
            {
                var control = Control;
                var model = ViewModel;

                if (control == null || model == null || args == null) return;
                model.PropertyBag.UpdateBag(control.ControlName, property: control.MetadataProperty, value: args.IsChecked);
                model.ProcessEvent(new DynamicFormAction(ActionType.CheckboxItemSelected)
                {
                    ActionSource = ActionSource.User,
                    Identifier = control.ControlName
                });
            });
        }
    }
}
