/*
 * Mirrors a boolean entry in the form's property bag with a two-state button. CreateView builds a
 * ToggleButton, or a themed SwitchCompat when a definition is present, sets it from the bag and
 * wraps it in a labelled horizontal group. User toggles go to the bag through the CheckedChange
 * handler on a thread-pool thread, and bag changes come back through Update. The shared
 * _isUpdatingFromBag flag stops the two directions from feeding each other.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using AndroidX.AppCompat.Widget;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutSwitch : SimpleLayoutWrapper<LayoutSwitchDefinition, View>
    {
        /// <summary>
        /// Holds whichever button CreateView kept, so Update and SetControlEnabledState act on the
        /// SwitchCompat when one replaced the ToggleButton.
        /// </summary>
        private CompoundButton _button;
        /// <summary>
        /// True only while Update sets Checked, so the CheckedChange handler does not write a
        /// bag-sourced value back to the bag.
        /// </summary>
        private bool _isUpdatingFromBag;

        public LayoutSwitch(LayoutSwitchDefinition definition, GravityFlags parentGravity, int spacing) : base(definition, parentGravity, spacing, false)
        {
        }

        protected override View CreateView(Context c)
        {
            var control = this.Control;
            var viewModel = this.ViewModel;

            this._button = new ToggleButton(c)
            {
                ContentDescription = control.ControlName,
            };

            // Null or empty YesColor falls back to the theme colour. A non-empty string that
            // Color.ParseColor cannot read throws.
            var yesColor = control != null && !string.IsNullOrEmpty(control.YesColor)
                ? Color.ParseColor(control.YesColor) 
                : ThemeProvider.SwitchYesColor;
            
            this._button.SetTextColor(ThemeProvider.Background);

            this._button.Background = new DrawableBuilder(c, yesColor)
                .Default(Resource.Drawable.checklist_button, ThemeProvider.Foreground)
                .WhenChecked(Resource.Drawable.checklist_button_checked)
                .Build();

            this._button.SetHeight(this._button.Background.IntrinsicHeight);

            if (control != null)
            {
                // Empty yes/no texts fall back to the app's shared Yes and No labels.
                var switchCompat = new SwitchCompat(c);
                switchCompat.TextOn = string.IsNullOrEmpty(control.YesButtonText?.CurrentLabel())
                    ? Smartphone.Core.Framework.AppMessages.YesLabel.CurrentLabel()
                    : control.YesButtonText.CurrentLabel();

                switchCompat.TextOff = string.IsNullOrEmpty(control.NoButtonText?.CurrentLabel())
                    ? Smartphone.Core.Framework.AppMessages.NoLabel.CurrentLabel()
                    : control.NoButtonText.CurrentLabel();

                switchCompat.ShowText = true;

                switchCompat.ThumbTextPadding = c.ConvertToPixels(10);

                switchCompat.ThumbTintList = new ColorBuilder(ThemeProvider.Background)
                    .Build();

                switchCompat.SetHighlightColor(yesColor);
                switchCompat.SetSwitchTextAppearance(c, Resource.Style.SwitchText);

                // A leading minus on an Android state attribute means that state is absent, so
                // this entry covers a switch that is not enabled.
                var track = new DrawableBuilder(c, yesColor)
                    .Map(Resource.Drawable.track_disabled, new int[] {-global::Android.Resource.Attribute.StateEnabled})
                    .Map(Resource.Drawable.track_checked, new [] { global::Android.Resource.Attribute.StateFocused })
                    .Default(Resource.Drawable.track_unchecked)
                    .Build();

                // The unchecked thumb uses NoColor when it is set, otherwise the theme's switch-no
                // colour.
                var thumb = new DrawableBuilder(c, yesColor)
                    .Map(Resource.Drawable.thumb_disabled, new int[] {-global::Android.Resource.Attribute.StateEnabled})
                    .Map(Resource.Drawable.thumb_pressed, new [] { global::Android.Resource.Attribute.StatePressed })
                    .Map(Resource.Drawable.thumb_checked, new [] { global::Android.Resource.Attribute.StateChecked })
                    .Default(Resource.Drawable.thumb_unchecked, string.IsNullOrEmpty(control.NoColor) ? ThemeProvider.SwitchNoColor : Color.ParseColor(control.NoColor))
                    .Build();

                switchCompat.TrackDrawable = track;
                switchCompat.ThumbDrawable = thumb;

                this._button = switchCompat;
            }

            // Only text that parses as a boolean, such as "True" or "false", sets the state. A
            // missing property, a null entry or other text leaves the button unchecked.
            var val = this.Control.MetadataProperty != null ? viewModel?.PropertyBag[this.Control.MetadataProperty]?.ToString() : default;
            if (val != null && bool.TryParse(val.ToString(), out var isChecked))
            {
                this._button.Checked = isChecked;
            }
            else this._button.Checked = false;

            EventHandler<CompoundButton.CheckedChangeEventArgs> handler = (sender, args) =>
            {
                if (_isUpdatingFromBag) return;

                // Control and view model are re-read inside the work item, and the work is dropped
                // if either is null by then.
                ThreadPool.QueueUserWorkItem(ob =>
                {
                    var control = this.Control;
                    var viewModel = this.ViewModel;

                    if (control == null || viewModel == null || args == null)
                        return;

                    viewModel.PropertyBag.UpdateBag(control.ControlName,
                        control.MetadataProperty,
                        args.IsChecked);

                    // After the value is stored, a user-sourced GotFocus action is raised under
                    // the control's name.
                    viewModel.ProcessEvent(new DynamicFormAction(ActionType.GotFocus)
                    {
                        ActionSource = ActionSource.User,
                        Identifier = control.ControlName
                    });
                });
            };

            this._button.CheckedChange += handler;

            // Detaching on cleanup stops the button from writing into the bag.
            AddCleanup(() => this._button.CheckedChange -= handler);

            var labelText = this.Control.Label;
            if (string.IsNullOrEmpty(labelText)) labelText = " ";
            
            var group = ControlFactory.CreateLabledGroup(c, labelText, this._button, Orientation.Horizontal, true);
            return group;

        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                // Null or non-boolean values are ignored. Checked is only set when it differs, so
                // an unchanged value raises no CheckedChange.
                if (e.PropertyValue != null && bool.TryParse(e.PropertyValue.ToString(), out var val))
                {
                    if (this._button != null && this._button.Checked != val)
                    {
                        // Resetting the flag in finally means an exception cannot leave later user
                        // toggles suppressed.
                        _isUpdatingFromBag = true;
                        try
                        {
                            this._button.Checked = val;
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
            var control = this.Control;

            if (control == null) return false;
            if (this.MainView == null) return false;

            // No EnabledCondition means enabled. Otherwise the condition is evaluated against the
            // current bag values.
            var enabled = control.EnabledCondition == null || control.EnabledCondition.Evaluate(EvaluationContext.FromSelector(propertyBag));

            // Only clickability changes. The view's Enabled state, and so its not-enabled track
            // and thumb drawables, are left as they are.
            this._button.Clickable = enabled;
            
            return enabled;
        }
    }
}
