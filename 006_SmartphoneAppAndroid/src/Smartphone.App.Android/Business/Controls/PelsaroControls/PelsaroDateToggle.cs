/*
 * Shows a date between two chevron buttons that step it one day back or forward, keeping the value
 * in the view model's property bag under the control's metadata property. The date is read from
 * that property, falling back to today when the stored value is not a DateTime. Each step is
 * checked against the minimum and maximum dates and the allowed number of days before and after
 * today. An accepted step updates the label, queues a ControlButtonClicked action on the thread
 * pool, and writes the new date back to the bag. Update reformats the label when the bag reports a
 * change.
 */
namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Views;
    using global::Android.Widget;
    using Framework;
    using Smartphone.App.Android.Framework.Theming;
    using Smartphone.App.Android.Framework.Util;
    using Smartphone.Core.Business.Configuration;
    using Smartphone.Core.Business.Configuration.Actions;
    using Smartphone.Core.Business.Configuration.Controls;
    using Smartphone.Core.Business.DynamicForms;
    using System;
    using System.Threading;

    public class PelsaroDateToggle : SimpleControlWrapper<DynamicDateToggleControl, LinearLayout>
    {
        private ImageButton _leftButton;
        private ImageButton _rightButton;
        private TextView _label;

        public PelsaroDateToggle(DynamicDateToggleControl control) : base(control)
        {
        }

        protected override LinearLayout CreateView(Context c)
        {
            var tControl = Control;
            var vm = ViewModel;
            var retVal = new LinearLayout(c) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent), Orientation = global::Android.Widget.Orientation.Horizontal };
            var buttonDrawableLeft = c.Resources.GetDrawable(Resource.Drawable.ic_chevron_left);
            _leftButton = new global::Android.Widget.ImageButton(c);
            _leftButton.SetBackgroundColor(Color.Transparent);
            _leftButton.SetImageDrawable(buttonDrawableLeft);
            _leftButton.Click += _leftButton_Click;
            // Registered cleanups detach the click handlers added here, and the right button does
            // the same.
            AddCleanup(() => _leftButton.Click -= _leftButton_Click);
            retVal.AddView(_leftButton);
            var currentVal = GetDate(tControl, vm);
            // The label format shows the abbreviated day name, the abbreviated month, a two-digit
            // day and a four-digit year. ChangeDate and Update use the same format.
            _label = new TextView(c)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent),
                TextSize = FontProvider.GetAdjustedFontSize(23),
                Tag = tControl.ControlName,
                Text = currentVal.ToString("ddd, MMM dd, yyyy"), ContentDescription = tControl.ControlName
            };
            // Vertical padding defaults to 8 dp when the control sets none, and is converted to
            // pixels before use.
            var dateToggleVPaddingPx = c.ConvertToPixels(
              tControl.VerticalPaddingDp ?? 8);
            _label.SetPadding(0, dateToggleVPaddingPx, 0, dateToggleVPaddingPx);
            _label.Theme();
            retVal.AddView(_label);

            _rightButton = new global::Android.Widget.ImageButton(c);
            _rightButton.SetBackgroundColor(Color.Transparent);
            _rightButton.Click += _rightButton_Click;
            AddCleanup(() => _rightButton.Click -= _rightButton_Click);
            var rightButtonDrawable = c.Resources.GetDrawable(Resource.Drawable.ic_chevron_right);
            _rightButton.SetImageDrawable(rightButtonDrawable);
            retVal.AddView(_rightButton);
            retVal.SetHorizontalGravity(GravityFlags.CenterHorizontal);
            return retVal;
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var propMetadata = Core.Business.Configuration.Configuration.FindProperty(e.PropertyName);
                var ctl = Control;
                if (propMetadata != null && ctl != null)
                {
                    // A null value leaves newVal empty, so the label keeps its old text. Otherwise
                    // the value is parsed with DateTime.Parse and reformatted, and the label is
                    // written only when the text differs.
                    var newVal = "";
                    if (e.PropertyValue != null)
                    {
                        newVal = DateTime.Parse((e.PropertyValue ?? string.Empty).ToString()).ToString("ddd, MMM dd, yyyy");
                    }

                    if (_label.Text != newVal && newVal != string.Empty)
                    {
                        _label.Text = newVal;
                    }
                }
            });
        }

        /// <summary>
        /// Steps the bag's current date by changeAmount days. If any limit rejects the new date,
        /// the method returns before touching the label, the action queue or the bag.
        /// </summary>
        private void ChangeDate(int changeAmount)
        {
            var ctl = Control;
            var vm = ViewModel;
            if (ctl == null || vm == null)
            {
                return;
            }
            var currentVal = GetDate(ctl, vm);
            currentVal = currentVal.AddDays(changeAmount);
            if (ctl.MinDate != null && currentVal < ctl.MinDate)
            {
                return;
            }

            if (ctl.MaxDate != null && currentVal > ctl.MaxDate)
            {
                return;
            }

            // The limits count days from today. With MaxPrevDays of 7, stepping to 8 days before
            // today gives 8 > 7 and is rejected. The int cast truncates any fraction, so a time of
            // day on the stored value does not count as an extra day.
            if (DateTime.Today.Date > currentVal)
            {
                if (((int)(DateTime.Today.Date - currentVal).TotalDays) > ctl.MaxPrevDays)
                {
                    return;
                }
            }

            if (DateTime.Today.Date < currentVal)
            {
                if (((int)(currentVal - DateTime.Today.Date).TotalDays) > ctl.MaxNextDays)
                {
                    return;
                }
            }
            _label.Text = currentVal.ToString("ddd, MMM dd, yyyy");
            // The action runs later on a pool thread and re-reads ViewModel there, skipping the
            // call if it has become null. It may therefore run before or after the bag update
            // below.
            ThreadPool.QueueUserWorkItem(o => ViewModel?.ProcessEvent(
              new DynamicFormAction()
              {
                  ActionSource = ActionSource.Device,
                  ActionType = ActionType.ControlButtonClicked,
                  Identifier = ControlName,
                  Data = currentVal
              }));

            vm.PropertyBag.UpdateBag(ctl.MetadataProperty, currentVal,
              Core.Business.Configuration.PropertyBag.PropertyBagUpdateType.RefreshFormUpdate);
        }

        /// <summary>
        /// Returns the stored DateTime unchanged, time part included. When the property is unset or
        /// holds any other type, it returns today's date.
        /// </summary>
        private DateTime GetDate(DynamicDateToggleControl ctl, DynamicFormViewModelShared vm)
        {
            var tmpVal = vm.PropertyBag[ctl.MetadataProperty];

            if (tmpVal is System.DateTime dateVal)
            {
                return dateVal;
            }
            else
            {
                return DateTime.Today.Date;
            }
        }

        /// <summary>
        /// Both click handlers step by one day, left going back and right going forward, inside
        /// RunEventHandlerSafely.
        /// </summary>
        private void _leftButton_Click(object sender, EventArgs e)
        {
            RunEventHandlerSafely(() => ChangeDate(-1));
        }

        private void _rightButton_Click(object sender, EventArgs e)
        {
            RunEventHandlerSafely(() => ChangeDate(1));
        }
    }
}
