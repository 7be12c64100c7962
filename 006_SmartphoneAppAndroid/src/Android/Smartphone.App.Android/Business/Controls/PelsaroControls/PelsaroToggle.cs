/*
 * Builds the Android view for a boolean dynamic control, as a toggle button, a tick box or a
 * labelled switch depending on the control's settings, and keeps its checked state in step with
 * the property bag. CreateView reads the initial value from the bag before any handler is
 * attached; user changes then go through the CheckedChange handler, which writes the bag and
 * raises a Changed action on the thread pool. Update pushes bag changes back into the button while
 * _isUpdatingFromBag is set, so those programmatic changes are not echoed back to the bag.
 * SetControlEnabledState applies the control's enabled condition to clickability.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using static Smartphone.Core.Business.Configuration.PropertyBag;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading;
using static Smartphone.App.Android.Business.Controls.PelsaroControls.CustomListView;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroToggle : SimpleControlWrapper<DynamicControl, View>
    {
        private CompoundButton _button;
        /// <summary>
        /// Set only by Update around its own assignment to Checked; while true, the CheckedChange
        /// handler does nothing.
        /// </summary>
        private bool _isUpdatingFromBag;

        public PelsaroToggle(DynamicControl control) : base(control)
        {
        }

        protected override View CreateView(global::Android.Content.Context c)
        {
            var control = Control;
            var viewModel = ViewModel;

            // A plain ToggleButton is the result for controls that are not DynamicSwitchControl;
            // for switch controls it is replaced below, so its background and height setup only
            // reach plain toggles.
            _button = new ToggleButton(c) { ContentDescription = control.ControlName };

            var cast = control as DynamicSwitchControl;

            // Switch controls with UseButtonColor take the button colour; all other controls use
            // the switch "yes" colour.
            var bg = cast != null && cast.UseButtonColor ? ThemeProvider.ButtonColor : ThemeProvider.SwitchYesColor;
            //Need to dynamically generate a button and modify its background
            //because the color used for the background needs to be user definable
            _button.SetTextColor(ThemeProvider.Background);

            //Controls in board use a special layout where all of the controls are square
            //In board mode the control can't set its height so we need to set the height here
            _button.Background = new DrawableBuilder(c, bg).Default(Resource.Drawable.toggle_left_default, ThemeProvider.Foreground).WhenChecked(Resource.Drawable.toggle_left_checked).Build();
            // Height is taken from the background drawable so the toggle matches its artwork.
            _button.SetHeight(_button.Background.IntrinsicHeight);

            if (cast != null)
            {
                if (cast.UseTickMode)
                {
                    // Tick mode uses a check box whose drawable is chosen per state; negative
                    // attribute ids mean the state must be absent, and the last two entries match
                    // on checked state alone as fallbacks.
                    _button = new CheckBox(c) { ContentDescription = control.ControlName };
                    ((CheckBox)_button).SetButtonDrawable(new DrawableBuilder(c)
                        .Map(Resource.Drawable.checkbox_checked, new int[] { global::Android.Resource.Attribute.StateChecked, -global::Android.Resource.Attribute.StateWindowFocused, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_unchecked, new int[] { -global::Android.Resource.Attribute.StateChecked, -global::Android.Resource.Attribute.StateWindowFocused, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_checked_pressed, new int[] { global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StatePressed, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_unchecked_pressed, new int[] { -global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StatePressed, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_checked_focused, new int[] { global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StateFocused, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_unchecked_focused, new int[] { -global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StateFocused, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_unchecked, new int[] { -global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_checked, new int[] { global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.checkbox_checked_unable, new int[] { global::Android.Resource.Attribute.StateChecked, -global::Android.Resource.Attribute.StateWindowFocused })
                        .Map(Resource.Drawable.checkbox_unchecked_unable, new int[] { -global::Android.Resource.Attribute.StateChecked, -global::Android.Resource.Attribute.StateWindowFocused })
                        .Map(Resource.Drawable.checkbox_checked_selected, new int[] { global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StateFocused })
                        .Map(Resource.Drawable.checkbox_unchecked_selected, new int[] { -global::Android.Resource.Attribute.StateChecked, global::Android.Resource.Attribute.StateFocused })
                        .Map(Resource.Drawable.checkbox_unchecked_unable, new int[] { -global::Android.Resource.Attribute.StateChecked })
                        .Map(Resource.Drawable.checkbox_checked_unable, new int[] { global::Android.Resource.Attribute.StateChecked })
                        .Build());
                }
                else
                {
                    // Missing or empty yes/no texts fall back to the shared Yes and No labels.
                    _button = new SwitchCompat(c)
                    {
                        TextOn = string.IsNullOrEmpty(cast.YesButtonText?.CurrentLabel()) ? AppMessages.YesLabel.CurrentLabel() : cast.YesButtonText.CurrentLabel(),
                        TextOff = string.IsNullOrEmpty(cast.NoButtonText?.CurrentLabel()) ? AppMessages.NoLabel.CurrentLabel() : cast.NoButtonText.CurrentLabel(),
                        ShowText = true,
                        ThumbTextPadding = c.ConvertToPixels(10),
                        ThumbTintList = new ColorBuilder(ThemeProvider.Background).Build()
                    };

                    ((SwitchCompat)_button).SetHighlightColor(bg);
                    ((SwitchCompat)_button).SetSwitchTextAppearance(c, Resource.Style.SwitchText);

                    Drawable track = new DrawableBuilder(c, bg)
                        .Map(Resource.Drawable.switch_track_disabled, new int[] { -global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.switch_track_checked, new int[] { global::Android.Resource.Attribute.StateFocused })
                        .Default(Resource.Drawable.switch_track, null)
                        .Build();

                    // The thumb's default tint is the background colour when the button colour is
                    // used and the switch "no" colour otherwise.
                    Drawable thumb = new DrawableBuilder(c, bg)
                        .Map(Resource.Drawable.switch_thumb_disabled, new int[] { -global::Android.Resource.Attribute.StateEnabled })
                        .Map(Resource.Drawable.switch_thumb_pressed, new int[] { global::Android.Resource.Attribute.StatePressed })
                        .Map(Resource.Drawable.switch_thumb_disabled_checked, new int[] { global::Android.Resource.Attribute.StateChecked })
                        .Default(Resource.Drawable.switch_thumb, cast.UseButtonColor ? ThemeProvider.Background : ThemeProvider.SwitchNoColor)
                        .Build();

                    ((SwitchCompat)_button).TrackDrawable = track;
                    ((SwitchCompat)_button).ThumbDrawable = thumb;
                }
            }

            var isChecked = false;

            var val = control.MetadataProperty != null ? viewModel?.PropertyBag[control.MetadataProperty] : null;
            if (val != null)
            {
                // A value that does not parse as a boolean leaves the box unchecked, since
                // TryParse yields false on failure.
                bool.TryParse(val.ToString(), out isChecked);
            }

            // Set before CheckedChange is subscribed, so the initial state raises no Changed
            // action.
            _button.Checked = isChecked;

            void onCheckedHandler(object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                if (_isUpdatingFromBag) return;

                // The bag write and the action both run on a worker thread; args.IsChecked is
                // captured from the event, so the written value is the state at the time of the
                // click.
                ThreadPool.QueueUserWorkItem(obj =>
                {
                    var innerControl = Control;
                    var innerViewModel = ViewModel;

                    if (innerControl == null || innerViewModel == null || args == null)
                    {
                        return;
                    }

                    innerViewModel.PropertyBag.UpdateBag(innerControl.ControlName, innerControl.MetadataProperty, args.IsChecked, PropertyBagUpdateType.CoerceValue);

                    // Every change that reaches here is marked as a user action, because
                    // bag-driven changes were filtered out above.
                    var action = new DynamicFormAction((ActionType)DynamicActions.Changed)
                    {
                        ActionSource = ActionSource.User,
                        Identifier = innerControl.ControlName
                    };

                    innerViewModel.ProcessEvent(action);
                });
            }

            _button.CheckedChange += onCheckedHandler;
            AddCleanup(() => _button.CheckedChange -= onCheckedHandler);

            var label = control.Label;
            if (string.IsNullOrEmpty(label))
            {
                // An empty label is replaced by a single space so CreateLabledGroup always
                // receives non-empty text.
                label = " ";
            }

            return ControlFactory.CreateLabledGroup(c, label, _button, Orientation.Horizontal, true);
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                // Null or non-boolean values are ignored and leave the button as it is.
                if (e.PropertyValue != null && bool.TryParse(e.PropertyValue.ToString(), out var isChecked))
                {
                    if (_button != null && _button.Checked != isChecked)
                    {
                        // The flag suppresses the CheckedChange handler for this assignment;
                        // finally clears it even if setting Checked throws.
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

        /// <summary>
        /// Returns false without changes when the control or its view does not exist yet; a null
        /// EnabledCondition means enabled.
        /// </summary>
        public override bool SetControlEnabledState(IConditionValueSelector propertyBag)
        {
            var control = Control;
            if (control == null)
            {
                return false;
            }

            if (MainView == null)
            {
                return false;
            }

            var shouldBeEnabled = control.EnabledCondition == null || control.EnabledCondition.Evaluate(EvaluationContext.FromSelector(propertyBag));
            // Only Clickable is changed, so Enabled and the drawable states tied to it stay as
            // they were.
            _button.Clickable = shouldBeEnabled;

            return shouldBeEnabled;
        }
    }
}
