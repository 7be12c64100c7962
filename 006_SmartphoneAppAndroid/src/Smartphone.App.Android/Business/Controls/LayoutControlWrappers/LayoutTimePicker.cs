/*
 * Shows a time from the form's property bag as HH:mm text and opens a 24-hour time picker dialog
 * when the field is touched or gains focus. CreateView builds the field and writes its parsed
 * value back through SetValue. The dialog's Done button passes through DateUpdate to SetValue,
 * which sets the text and queues a bag update and a value-changed action on the thread pool.
 * Update only refreshes the text. _pickerDisplayed and _pickerDialog are shared by the handlers,
 * the dialog callbacks and TimeEditText's Dispose, so no second dialog opens while one shows and
 * an open one is cancelled on dispose.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Android.OS;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.Business.Configuration.Actions;
using Android.App;
using System.Globalization;
using Smartphone.App.Android.Framework.Builders;
using AndroidX.AppCompat.Widget;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Controls;
using LayoutDirection = Android.Views.LayoutDirection;
using Orientation = Android.Widget.Orientation;
using Type = System.Type;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutTimePicker : SimpleLayoutWrapper<LayoutTimePickerDefinition, LinearLayout>
    {
        public LayoutTimePicker(LayoutTimePickerDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing, false)
        {
        }

        private EditText _view;

        /// <summary>
        /// Set by ShowPicker and cleared by DateUpdate or the dialog's close callback. The touch
        /// and focus handlers check it before opening a dialog.
        /// </summary>
        private bool _pickerDisplayed = false;

        /// <summary>
        /// Kept so TimeEditText can cancel an open dialog on dispose. It is cleared when the dialog
        /// closes.
        /// </summary>
        private Dialog _pickerDialog;

        protected override LinearLayout CreateView(Context c)
        {
            var control = this.Control;
            var viewModel = this.ViewModel;

            const int spacing = 5;
            var layoutParams = LayoutControlHelper.GetLayoutParams(control.Constraints);
            var margin = c.ConvertToPixels(spacing);
            layoutParams.SetMargins(margin, margin, margin, margin);

            var layout = new LinearLayout(c)
            {
                LayoutParameters = layoutParams,
                Orientation = Orientation.Vertical
            };

            // The label is used both as a bold heading above the field and as the field's hint.
            if (control.Label != null)
            {
                var labelView = new TextView(c)
                {
                    TextSize = FontProvider.GetAdjustedFontSize(19),
                    TextDirection = TextDirection.Locale
                };

                labelView.Theme(FontProvider.BoldTypeface);

                labelView.Text = control.Label;

                layout.AddView(labelView);
            }

            this._view = new TimeEditText(c, this)
            {
                Gravity = GravityFlags.CenterVertical,
                TextSize =
                    FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize()),
                Tag = control.ControlName,
                TextAlignment = TextAlignment.ViewStart,
                Hint = control.Label,
                ContentDescription = control.ControlName,
                LayoutParameters = new LinearLayout.LayoutParams(WidgetHelper.WrapContent, WidgetHelper.WrapContent)
            };

            this._view.Background = new ShapeDrawableBuilder(c)
                .Corners(6)
                .Solid(ThemeProvider.DateTimePickerColor)
                .WhenPressed(ThemeProvider.ButtonPressedColor)
                .WhenDisabled(ThemeProvider.Disabled)
                .Build();

            var padding = c.ConvertToPixels(4);
            this._view.SetPadding(padding, padding, padding, padding);

            this._view.Theme(FontProvider.MediumTypeface, ThemeProvider.NorroViaColor);

            // A null or unparseable value gives the current time. SetValue then writes that time
            // to the bag and raises a value-changed action while the view is still being created.
            var val = this.ParseValue(viewModel.PropertyBag[control.MetadataProperty]);

            this.SetValue(val, this._view);

            // A touch gesture raises several events. The flag check keeps them from opening
            // another dialog while one is showing.
            EventHandler<View.TouchEventArgs> touchHandler = (s, e) =>
            {
                if (!this._pickerDisplayed)
                {
                    RunEventHandlerSafely(() => this.ShowPicker(c));
                }
            };

            this._view.Touch += touchHandler;

            AddCleanup(() =>
            {
                this._view.Touch -= touchHandler;
            });

            EventHandler<View.FocusChangeEventArgs> focusHandler = (s, args) =>
            {
                if (args.HasFocus && !this._pickerDisplayed)
                {
                    RunEventHandlerSafely(() => this.ShowPicker(c));
                }
            };

            this._view.FocusChange += focusHandler;

            AddCleanup(() =>
            {
                this._view.FocusChange -= focusHandler;
            });

            layout.AddView(this._view);

            return layout;
        }

        private class TimeEditText : EditText
        {
            private readonly LayoutTimePicker _owner;

            public TimeEditText(Context context, LayoutTimePicker owner) : base(context)
            {
                this._owner = owner;
            }

            /// <summary>
            /// Cancels a still-open picker dialog before the base disposal runs.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (this._owner._pickerDisplayed)
                {
                    this._owner._pickerDialog?.Cancel();
                }

                base.Dispose(disposing);
            }
        }

        public void ShowPicker(Context context)
        {
            var control = this.Control;
            var viewModel = this.ViewModel;

            if (control == null || viewModel == null) return;

            // The flag is set before the dialog is built, so touch or focus events raised
            // meanwhile open nothing more.
            this._pickerDisplayed = true;

            // The picker starts from the bag value rather than from the field text.
            var val = this.ParseValue(viewModel.PropertyBag[control.MetadataProperty]);

            var dp = new TimePicker(context)
            {
                CurrentHour = new Java.Lang.Integer(val.Hour),
                CurrentMinute = new Java.Lang.Integer(val.Minute),
            };

            dp.SetNorroViaBackgroundColor(true);
            dp.SetNorroViaBackgroundColor(false);

            // At API level 19 and below, the picker gets an explicit theme background colour.
            if ((int)Build.VERSION.SdkInt <= 19)
            {
                dp.Background = new ColorDrawable(ThemeProvider.Background);
            }

            // 24-hour mode matches the HH:mm format of the field text.
            dp.SetIs24HourView(new Java.Lang.Boolean(true));
            dp.ThemeNumberPickers();
            
            this._pickerDialog = new ThemedDialogBuilder(context)
                .Alert(dp)
                .SetNegativeButton("Done", () =>
                {
                    // Done passes the picker's hour and minute to DateUpdate, wrapped in
                    // TimePickerDialog event args.
                    DateUpdate(this, new TimePickerDialog.TimeSetEventArgs(dp.CurrentHour.IntValue(), dp.CurrentMinute.IntValue()));
                })
                .Display(() =>  
                {
                    // This callback clears both fields, so the next touch or focus can open a new
                    // dialog.
                    this._pickerDisplayed = false; 
                    this._pickerDialog = null;
                });
        }


        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                // The bag is not written here, which avoids a loop. A null or unparseable value
                // shows the current time.
                var val = this.ParseValue(e.PropertyValue);

                this._view.Text = val.ToString("HH:mm");
            });
        }
        private void DateUpdate(object sender, TimePickerDialog.TimeSetEventArgs args)
        {
            this._pickerDisplayed = false;
            var now = DateTime.Now;
            // The time goes on today's date with seconds zeroed. For example, 9 and 5 store today
            // at 09:05:00 and show "09:05".
            var dt = new DateTime(now.Year, now.Month, now.Day, args.HourOfDay, args.Minute, 0);
            this.SetValue(dt);
        }

        private DateTime ParseValue(object propValue)
        {
            var dt = DateTime.Now;

            if (propValue is DateTimeOffset dtv)
            {
                // Takes the offset's clock time as it is, with no conversion to local time.
                dt = dtv.DateTime;
            }
            else if (propValue is DateTime dtd)
            {
                dt = dtd;
            }
            else if (propValue != null)
            {
                var strVal = propValue as string ?? propValue.ToString();

                if (!string.IsNullOrEmpty(strVal))
                {
                    // The current culture is tried first, then the invariant culture. A time-only
                    // string such as "14:30" parses to today at 14:30.
                    if (!DateTime.TryParse(strVal, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal,
                        out dt))
                    {
                        if (!DateTime.TryParse(strVal, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt))
                        {
                            // A failed TryParse leaves dt at DateTime.MinValue, so it is reset
                            // here.
                            dt = DateTime.Now;
                        }
                    }
                }
            }

            return dt;
        }

        private void SetValue(DateTime value)
        {
            this.SetValue(value, this._view);
        }

        private void SetValue(DateTime value, TextView view)
        {
            // The text changes at once on the calling thread. The bag update and the
            // ListItemValueChanged action, both carrying this value, are queued and skipped if
            // control or view model is null.
            view.Text = value.ToString("HH:mm");

            ThreadPool.QueueUserWorkItem(ob =>
            {
                var control = this.Control;
                var viewModel = this.ViewModel;

                if (control == null || viewModel == null) return;

                viewModel.PropertyBag.UpdateBag(this.ControlName, control.MetadataProperty, value);

                viewModel.ProcessEvent(new DynamicFormAction
                {
                    ActionSource = ActionSource.User,
                    ActionType = ActionType.ListItemValueChanged,
                    Identifier = this.ControlName,
                    Data = value
                });
            });
        }
    }
}
