/*
 * Shows a time field as an EditText with 24-hour "HH:mm" text, taken from the property bag under
 * the control's metadata property. Touching or focusing the field opens a 24-hour TimePicker in a
 * themed dialog; Done builds a TimeSetEventArgs from the picker and passes it to DateUpdate.
 * DateUpdate puts the picked hour and minute on today's date, and SetValue shows it and queues the
 * bag write and a Changed action on the thread pool. The _pickerDisplayed flag and _pickerDialog
 * field are shared with the nested EditText, which cancels an open dialog when disposed.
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

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroTime : SimpleControlWrapper<DynamicTimeControl, TextView>
    {
        public PelsaroTime(DynamicTimeControl control) : base(control)
        {
        }

        /// <summary>
        /// Set at the start of ShowPicker and cleared by the dialog's Display callback or by
        /// DateUpdate; it stops touch and focus events from opening a second dialog.
        /// </summary>
        private bool _pickerDisplayed;
        /// <summary>
        /// Only non-null while the dialog is shown, so the nested EditText can cancel it.
        /// </summary>
        private global::Android.App.Dialog _pickerDialog;

        protected override TextView CreateView(Context c)
        {
            DynamicTimeControl control = Control;
            DynamicFormViewModelShared viewModel = ViewModel;

            EditText view = new PelsaroTimeEditText(c, this)
            {
                Gravity = GravityFlags.CenterVertical,
                TextSize = FontProvider.GetAdjustedFontSize( Smartphone.Core.Business.Configuration.Controls.FontSizeHelper.GetDefaultFontSize(), false),
                Tag = control.ControlName,
                TextAlignment = TextAlignment.ViewStart,
                Hint = control.Label,
                ContentDescription = control.ControlName
            };
            
            view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = c.ConvertToPixels(4),
                RightMargin = c.ConvertToPixels(4)
            };

            // Theme with mobile typography
            view.Theme(FontProvider.StandardTypeface);

            // Keep border/tint only
            ViewCompat.SetBackgroundTintList(view, UIHelper.EditTextColors);

            // Set initial value - just the time part
            DateTime val = ParseValue(viewModel.PropertyBag[control.MetadataProperty]);
            // Also queues a bag write, so a missing value becomes the current time in the bag.
            SetValue(val, view);

            // Manual time picker
            EventHandler<global::Android.Views.View.TouchEventArgs> touchHandler = (s, e) =>
            {
                // Touch fires for each motion event of a tap, so this guard is what keeps it to a
                // single dialog.
                if (!this._pickerDisplayed)
                    RunEventHandlerSafely(() => ShowPicker(c));
            };
            view.Touch += touchHandler;
            AddCleanup(() => view.Touch -= touchHandler);

            EventHandler<global::Android.Views.View.FocusChangeEventArgs> focusHandler = (s, args) =>
            {
                if (!this._pickerDisplayed && args.HasFocus)
                    RunEventHandlerSafely(() => ShowPicker(c));
            };
            view.FocusChange += focusHandler;
            AddCleanup(() => view.FocusChange -= focusHandler);
            return view;
        }

        public void ShowPicker(Context context)
        {
            var ctrl = Control;
            var vm = ViewModel;
            // Returns before the flag is set, so the field can still open a picker later once both
            // are available.
            if (ctrl == null || vm == null) return;

            this._pickerDisplayed = true;
            // Starts the picker at the stored value; for a null or unparsable value that is the
            // current time.
            var dt = ParseValue(vm.PropertyBag[ctrl.MetadataProperty]);

            var dp = new TimePicker(context)
            {
                CurrentHour = new Java.Lang.Integer(dt.Hour),
                CurrentMinute = new Java.Lang.Integer(dt.Minute)
            };

            dp.SetNorroViaBackgroundColor(true);
            dp.SetNorroViaBackgroundColor(false);

            if ((int)global::Android.OS.Build.VERSION.SdkInt <= 19)
            {
                dp.Background = new global::Android.Graphics.Drawables.ColorDrawable(Smartphone.App.Android.Framework.Theming.ThemeProvider.Background);
            }

            // From API level 23 the picker gets 15 dp of bottom padding, converted to pixels for
            // the device.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23)
            {
                dp.SetPadding(0, 0, 0, context.ConvertToPixels(15));
            }

            // Matches the 24-hour "HH:mm" text that SetValue writes.
            dp.SetIs24HourView(new Java.Lang.Boolean(true));
            dp.ThemeNumberPickers();

            this._pickerDialog = new ThemedDialogBuilder(context, true)
                .Alert(dp)
                .SetNegativeButton("Done", () =>
                {
                    // Hour and minute are read from the picker only when Done is pressed; closing
                    // the dialog another way changes nothing.
                    this.DateUpdate(this, new TimePickerDialog.TimeSetEventArgs(dp.CurrentHour.IntValue(), dp.CurrentMinute.IntValue()));
                }, true)
                .Display(() =>
                {
                    this._pickerDisplayed = false;
                    this._pickerDialog = null;
                });
        }


        // Update view when bag upates
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var value = ParseValue(e.PropertyValue);
                // Uses MainView, and like the other SetValue calls it also writes the value back
                // to the bag and raises Changed.
                SetValue(value);
            });
        }

        // Update value and bag when time is changed manually
        private void DateUpdate(object sender, TimePickerDialog.TimeSetEventArgs args)
        {
            this._pickerDisplayed = false;

            // For time-only controls, use today's date with the picked time
            var existingDateTime = DateTime.Now;
            // The date part is today, not the date of the stored value; seconds are set to 0. For
            // example, picking 14:30 stores today at 14:30:00.
            var updatedDateTime = new DateTime(
                existingDateTime.Year,
                existingDateTime.Month, 
                existingDateTime.Day,
                args.HourOfDay,
                args.Minute,
                0);

            SetValue(updatedDateTime);
        }

        private DateTime ParseValue(object propValue)
        {
            DateTime value = DateTime.Now;

            if (propValue is DateTimeOffset)
            {
                // Keeps the clock time as written in the offset value and drops the offset itself.
                value = ((DateTimeOffset)propValue).DateTime;
            }
            else if (propValue is DateTime dt)
            {
                value = dt;
            }
            // if it's a string, initialize the value or default value by parsing the string
            else if (propValue != null)
            {                
                string propertyValueStr = propValue as string ?? propValue.ToString();
                if (!string.IsNullOrEmpty(propertyValueStr))
                {
                    // A string such as "14:30" parses as today at 14:30; the device culture is
                    // tried first, then the invariant culture, then the current time.
                    if (!DateTime.TryParse(propertyValueStr, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out value))
                        if (!DateTime.TryParse(propertyValueStr, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value))
                            value = DateTime.Now;
                }
            }

            return value;
        }

        // Update value and bag when date is updated
        private void SetValue(DateTime value)
        {
            // Convenience overload for callers without a view; it writes to MainView.
            this.SetValue(value, this.MainView);
        }

        private void SetValue(DateTime value, TextView view)
        {
            // Update UI
            view.Text = value.ToString("HH:mm");

            // Update Bag
            ThreadPool.QueueUserWorkItem(ob =>
            {
                var ctrl = Control;
                var vm = ViewModel;
                // Re-reads Control and ViewModel when the work item runs and skips the update if
                // either is null.
                if (ctrl == null || vm == null) return;

                vm.PropertyBag.UpdateBag(this.ControlName, ctrl.MetadataProperty, value, PropertyBagUpdateType.Update);

                vm.ProcessEvent(new DynamicFormAction
                {
                    ActionSource = ActionSource.Value,
                    ActionType = ActionType.Changed,
                    Identifier = this.ControlName,
                    Data = value
                });
            });
        }

        // Control that will manually disable the picker when disposed
        public class PelsaroTimeEditText : EditText
        {
            private readonly PelsaroTime _owner;

            public PelsaroTimeEditText(Context context, PelsaroTime owner) : base(context)
            {
                this._owner = owner;
            }

            protected override void Dispose(bool disposing)
            {
                // Cancels the dialog only while it is shown, so it does not outlive the field.
                if (this._owner._pickerDisplayed)
                {
                    this._owner._pickerDialog?.Cancel();
                }
                base.Dispose(disposing);
            }
        }
    }
}
