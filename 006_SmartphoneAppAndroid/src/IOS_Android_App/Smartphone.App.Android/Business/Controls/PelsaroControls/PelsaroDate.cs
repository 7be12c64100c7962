/*
 * Shows a date field as a read-only-looking EditText whose text is the short date string of the
 * value stored in the view model's property bag under the control's metadata property. Touching or
 * focusing the field opens a spinner DatePicker in a themed dialog, and the Done button writes the
 * picked date back through SetValue. SetValue updates the text at once and queues the bag write
 * and a Changed action on the thread pool. The _pickerDisplayed flag, set when the dialog opens
 * and cleared by the dialog's Display callback, keeps touch and focus events from stacking
 * dialogs. The nested EditText cancels an open dialog when it is disposed.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using static Smartphone.Core.Business.Configuration.PropertyBag;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroDate : SimpleControlWrapper<DynamicDateControl, TextView>
    {
        public PelsaroDate(DynamicDateControl control) : base(control)
        { }

        /// <summary>
        /// Same object that CreateView returns; SetValue calls from Update and from the Done button
        /// write to it.
        /// </summary>
        private EditText _view;
        /// <summary>
        /// Dialog held only while it is shown, so the nested EditText can cancel it on dispose; the
        /// Display callback resets it to null.
        /// </summary>
        private global::Android.App.Dialog _pickerDialog;
        /// <summary>
        /// True from the start of ShowPicker until the dialog's Display callback runs.
        /// </summary>
        private bool _pickerDisplayed;

        protected override TextView CreateView(Context c)
        {
            var control = Control;
            var viewModel = ViewModel;

            // The subclass holds a reference back to this wrapper so its Dispose can reach
            // _pickerDisplayed and _pickerDialog.
            var view = new PelsaroDateEditText(c, this)
            {
                Gravity = GravityFlags.CenterVertical,
                TextSize = FontProvider.GetAdjustedFontSize( Smartphone.Core.Business.Configuration.Controls.FontSizeHelper.GetDefaultFontSize(), false),
                Tag = control.ControlName,
                Hint = control.Label,
                ContentDescription = control.ControlName,
                TextAlignment = TextAlignment.ViewStart
            };
            
            view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = c.ConvertToPixels(4),
                RightMargin = c.ConvertToPixels(4)
            };
            
            _view = view;

            // Theme with mobile typography
            _view.Theme();

            // Keep border/tint only
            ViewCompat.SetBackgroundTintList(_view, UIHelper.EditTextColors);

            // Set initial value
            var val = ParseValue(viewModel.PropertyBag[control.MetadataProperty]);
            // Shows the starting value and also queues a bag write and a Changed action for it, so
            // an empty or unparsable bag value is stored as the current date.
            this.SetValue(val, _view);

            // Manual date picking
            EventHandler<global::Android.Views.View.FocusChangeEventArgs> focusHandler = (sender, e) =>
            {
                // Only gaining focus opens the picker; losing focus is ignored.
                if (!this._pickerDisplayed && e.HasFocus)
                    RunEventHandlerSafely(() => ShowPicker(c));
            };
            _view.FocusChange += focusHandler;
            // The handlers are lambdas kept in locals, so the cleanup can remove the same delegate
            // instance that was added.
            AddCleanup(() => _view.FocusChange -= focusHandler);

            EventHandler<global::Android.Views.View.TouchEventArgs> touchHandler = (sender, e) =>
            {
                // Touch fires for each motion event (down, move, up), so without this flag one tap
                // could open several dialogs.
                if (!this._pickerDisplayed)
                    RunEventHandlerSafely(() => ShowPicker(c));
            };
            _view.Touch += touchHandler;
            AddCleanup(() => _view.Touch -= touchHandler);
            return _view;
        }

        private void ShowPicker(Context c)
        {
            this._pickerDisplayed = true;
            // Reads the bag again rather than the displayed text, so the picker starts at the last
            // stored value.
            DateTime value = this.ParseValue(ViewModel.PropertyBag[Control.MetadataProperty]);

            DatePicker dp = new DatePicker(c)
            {
                DateTime = value, 
                CalendarViewShown = false, 
                SpinnersShown = true
            };
            // On API level 19 or lower the picker gets an explicit theme background colour.
            if ((int)global::Android.OS.Build.VERSION.SdkInt <= 19)
            {
                dp.Background = new global::Android.Graphics.Drawables.ColorDrawable(Smartphone.App.Android.Framework.Theming.ThemeProvider.Background);
            }

            // The header view id differs by platform version; GetIdentifier returns 0 when the id
            // does not exist on the device, which the next check handles.
            int dayId = global::Android.Content.Res.Resources.System.GetIdentifier(global::Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M ? "date_picker_header" : "day_picker_selector_layout", "id", "android");
            if (dayId != 0)
            {
                var dayPicker = dp.FindViewById(dayId);
                if (dayPicker != null)
                {
                    dayPicker.Background = new global::Android.Graphics.Drawables.ColorDrawable(Smartphone.App.Android.Framework.Theming.ThemeProvider.NorroViaColor);
                }
            }

            _pickerDialog = new ThemedDialogBuilder(c, _pickerDisplayed)
                .Alert(dp)
                .SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.DoneLabel), () =>
                {
                    // Only Done applies the choice; closing the dialog any other way leaves the
                    // value unchanged.
                    SetValue(dp.DateTime, _view);
                }, true)
                .Display(() =>
                {
                    this._pickerDisplayed = false;
                    this._pickerDialog = null;
                });
        }

        // Update view with new bag value
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var value = ParseValue(e.PropertyValue);
                // Goes through SetValue, so the received value is also written to the bag again
                // and a Changed action is raised for it.
                SetValue(value, this._view);
            });
        }

        private DateTime ParseValue(Object propValue)
        {
            // Default used for a null, empty or unparsable value.
            DateTime value = DateTime.Now;

            if (propValue is DateTimeOffset)
            {
                // Keeps only the date part, at midnight, and drops the offset.
                value = ((DateTimeOffset)propValue).Date;
            }
            else if (propValue is DateTime dt)
            {
                value = dt;
            }
            // if it's a string, initialize the value or default value by parsing the string
            else
            {
                // Non-string values are parsed from their ToString text; null gives null here and
                // so falls through to the current date.
                string propertyValueStr = propValue as string ?? propValue?.ToString();
                if (!string.IsNullOrEmpty(propertyValueStr))
                {
                    // The device culture is tried first, then the invariant culture, and the
                    // current date is used if both fail.
                    if (!DateTime.TryParse(propertyValueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out value))
                        if (!DateTime.TryParse(propertyValueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value))
                            value = DateTime.Now;
                }
            }

            return value;
        }

        private void SetValue(DateTime value, EditText view)
        {
            // Update UI
            view.Text = value.ToShortDateString();

            // Update Bag
            ThreadPool.QueueUserWorkItem(o =>
            {
                var ctrl = Control; var vm = ViewModel;

                if (ctrl == null || vm == null) return;

                // Control and ViewModel are read again inside the work item, and the update is
                // skipped if either is null by the time it runs.
                vm.PropertyBag.UpdateBag(ControlName, ctrl.MetadataProperty, value, PropertyBagUpdateType.Update);

                vm.ProcessEvent(new DynamicFormAction
                {
                    ActionSource = ActionSource.Value,
                    ActionType = ActionType.Changed,
                    Identifier = ControlName,
                    Data = value
                });
            });
        }

        public class PelsaroDateEditText : EditText
        {
            private readonly PelsaroDate _owner;

            public PelsaroDateEditText(Context context, PelsaroDate owner) : base(context)
            {
                this._owner = owner;
            }

            protected override void Dispose(bool disposing)
            {
                if (this._owner._pickerDisplayed)
                {
                    // Cancels the dialog only while it is shown, so it does not stay open over a
                    // disposed field.
                    this._owner._pickerDialog?.Cancel();
                }
                base.Dispose(disposing);
            }
        }
    }
}
