/*
 * Shows a date as text in an edit field and opens a spinner-style date dialog when the field gains
 * focus or is touched, then writes the chosen date back to the view model's property bag.
 * CreateView and ShowPicker read the bound property through ParseValue, which accepts a
 * DateTimeOffset, a DateTime or a string, and falls back to the current date and time. SetValue
 * puts short-date text in the field at once, then on a thread-pool thread updates the bag and
 * raises a change-value action. Update sends outside bag changes through the same path. The
 * _pickerDisplayed flag keeps a second dialog from opening while one is up.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
	public class LayoutDatePicker : Framework.SimpleLayoutWrapper<LayoutDatePickerDefinition, LinearLayout>
	{
		private EditText _view;
		/// <summary>
		/// Dialog currently shown, set in ShowPicker and reset to null in the callback given to
		/// Display; DateEditText cancels it on dispose.
		/// </summary>
		private Dialog _pickerDialog;
		/// <summary>
		/// Set at the start of ShowPicker and cleared in the Display callback; both input handlers
		/// check it, so a focus change and a touch in a row open only one dialog.
		/// </summary>
		private bool _pickerDisplayed;

		public LayoutDatePicker(LayoutDatePickerDefinition control, GravityFlags parentGravity, int spacing)
	: base(control, parentGravity, spacing)
		{
		}

		protected override LinearLayout CreateView(Context c)
		{
			var definition = Control;
			var vm = ViewModel;
			var layoutParams = LayoutControlHelper.GetLayoutParams(definition.Constraints);
			// Five converted to pixels by ConvertToPixels, used as the margin on all four sides.
			var dp = c.ConvertToPixels(5);
			layoutParams.SetMargins(dp, dp, dp, dp);
			var root = new LinearLayout(c)
			{
				LayoutParameters = layoutParams,
				Orientation = Orientation.Vertical
			};
			if (definition.Label != null)
			{
				var labelView = new TextView(c)
				{
					TextSize = FontProvider.GetAdjustedFontSize(19),
					TextDirection = TextDirection.Locale
				};
				labelView.Theme(FontProvider.BoldTypeface);
				labelView.SetPadding(0, 10, 10, 10);
				labelView.Text = definition.Label;
				root.AddView(labelView);
			}

			_view = new DateEditText(c, this)
			{
				Gravity = GravityFlags.CenterVertical,
				TextSize = FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize()),
				Tag = definition.ControlName,
				Hint = definition.Label,
				ContentDescription = definition.ControlName,
				TextAlignment = TextAlignment.ViewStart,
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent),
				Background = new ShapeDrawableBuilder(c)
				.Corners(6)
				.Solid(ThemeProvider.DateTimePickerColor)
				.WhenPressed(ThemeProvider.ButtonPressedColor)
				.WhenDisabled(ThemeProvider.Disabled)
				.Build()
			};
			_view.SetPadding(c.ConvertToPixels(4), c.ConvertToPixels(4), c.ConvertToPixels(4), c.ConvertToPixels(4));
			_view.Theme(FontProvider.MediumTypeface, ThemeProvider.NorroViaColor);
			// SetValue also queues a bag write, so a missing or unparseable property is stored
			// back as the current date and time when the view is built.
			var innerValue = ParseValue(vm.PropertyBag[definition.MetadataProperty]);
			SetValue(innerValue, _view);
			_view.FocusChange += _view_FocusChange;
			// The handlers are local functions that capture the context c, which ShowPicker needs;
			// the cleanup removes them again.
			AddCleanup(() => _view.FocusChange -= _view_FocusChange);
			_view.Touch += _view_Touch;
			AddCleanup(() => _view.Touch -= _view_Touch);
			root.AddView(_view);
			return root;

			void _view_FocusChange(object sender, View.FocusChangeEventArgs e)
			{
				if (!_pickerDisplayed)
				{
					// Only gaining focus opens the picker; losing focus does nothing.
					if (e.HasFocus)
					{
						RunEventHandlerSafely(() => ShowPicker(c));
					}
				}
			}

			void _view_Touch(object sender, View.TouchEventArgs e)
			{
				if (!_pickerDisplayed)
				{
					// Touch fires for every motion event of a gesture, so the flag check is what
					// stops repeated dialogs.
					RunEventHandlerSafely(() => ShowPicker(c));
				}
			}
		}

		public class DateEditText : EditText
		{
			private readonly LayoutDatePicker _owner;

			public DateEditText(Context context, LayoutDatePicker owner) : base(context)
			{
				_owner = owner;
			}

			protected override void Dispose(bool disposing)
			{
				// An open dialog is cancelled when the edit text is disposed, so it is not left on
				// screen without its field.
				if (_owner._pickerDisplayed)
				{
					_owner._pickerDialog?.Cancel();
				}

				base.Dispose(disposing);
			}
		}

		private void ShowPicker(Context c)
		{
			// Set before the dialog is built so focus or touch events raised meanwhile are
			// ignored.
			_pickerDisplayed = true;
			// Starts from the stored bag value, not the field text, so the dialog opens on the
			// saved date.
			var parsedValue = ParseValue(ViewModel.PropertyBag[Control.MetadataProperty]);
			var dp = new DatePicker(c)
			{
				DateTime = parsedValue,
				CalendarViewShown = false,
				SpinnersShown = true,
			};

			if ((int)Build.VERSION.SdkInt <= 19)
			{
				dp.Background = new ColorDrawable(ThemeProvider.Background);
			}

			// Looks up a platform view id by name, which differs from API 23 (M) on; GetIdentifier
			// gives 0 when the name is absent, and then the tint is skipped.
			var day = Resources.System.GetIdentifier(Build.VERSION.SdkInt >= BuildVersionCodes.M ? "date_picker_header" : "day_picker_selector_layout", "id", "android");
			if (day != 0)
			{
				var dayPicker = dp.FindViewById(day);
				if (dayPicker != null)
				{
					dayPicker.Background = new ColorDrawable(ThemeProvider.NorroViaColor);
				}
			}

			_pickerDialog = new ThemedDialogBuilder(c, _pickerDisplayed)
				.Alert(dp)
				.SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.DoneLabel), () => { SetValue(dp.DateTime, _view); }, true)
				.Display(() =>
				{
					// Clearing the flag lets the next focus or touch open a new dialog.
					_pickerDisplayed = false;
					_pickerDialog = null;
				});
		}

		public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
		{
			RunEventHandlerSafely(() =>
			{
				var dt = ParseValue(e.PropertyValue);
				SetValue(dt, _view);
			});
		}

		private DateTime ParseValue(object propValue)
		{
			var eval = DateTime.Now;
			if (propValue is DateTimeOffset dto)
			{
				// Keeps the calendar date in the offset's own clock and drops the time of day.
				eval = dto.Date;
			}
			else if (propValue is DateTime dt)
			{
				eval = dt;
			}
			else
			{
				// Non-string values are formatted with ToString; null stays null and keeps the
				// DateTime.Now default.
				var strDate = propValue as string ?? propValue?.ToString();
				if (!string.IsNullOrEmpty(strDate))
				{
					// The current culture is tried first, so the device's day and month order
					// wins; the invariant culture is a second try.
					if (!DateTime.TryParse(strDate, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out eval))
					{
						if (!DateTime.TryParse(strDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out eval))
						{
							// A failed TryParse leaves eval at DateTime.MinValue, so the reset to
							// now is needed.
							eval = DateTime.Now;
						}
					}
				}
			}

			return eval;
		}

		private void SetValue(DateTime value, EditText view)
		{
			// The text is set on the caller's thread; only the bag update and event go to the
			// thread pool.
			view.Text = value.ToShortDateString();
			ThreadPool.QueueUserWorkItem(o =>
			{
				var definition = Control;
				var viewModel = ViewModel;
				// The control or view model may be gone by the time the work item runs, and then
				// nothing is written.
				if (definition == null || viewModel == null)
				{
					return;
				}

				viewModel.PropertyBag.UpdateBag(ControlName, definition.MetadataProperty, value);
				viewModel.ProcessEvent(new DynamicFormAction()
				{
					ActionSource = ActionSource.InternalControl,
					ActionType = ActionType.ChangeValueUpdateUi,
					Identifier = ControlName,
					Data = value
				});
			});
		}
	}
}
