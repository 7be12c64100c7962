/*
 * Builds the Android view for a dynamic form button: either an image button with an optional text
 * label, or a plain themed text button. The image comes from a vector glyph, a base64 raw image,
 * isolated storage images or a named resource. CreateView assembles the layout, reuses views
 * cached on the context under the parent button id or control id, and wires press, long-click and
 * click handlers that are removed through cleanups. A click either runs the supplied action or
 * queues a ButtonClick action to the view model. ReloadButton, SetDrawableTypeAsCurrent and
 * ReTheme later change the same views, and the recoloring paths rely on the _vectorIcon built by
 * GenerageImageDrawable.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Views;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Android.Graphics.Drawables;
using Android.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
	public class PelsaroButton : SimpleControlWrapper<DynamicButtonControl, LinearLayout>
	{
		/// <summary>
		/// Where the label sits relative to the image button: Right makes the layout horizontal,
		/// Above puts the label before the button, and Below and Right put it after.
		/// </summary>
		public enum LabelLocation
		{
			Above,
			Below,
			Right
		}

		private readonly LabelLocation _labelLabelDisplayLocation;
		private readonly bool _alwaysDisplayLabel;
		/// <summary>
		/// Runs in place of the view model ButtonClick event on a normal click, and also on long
		/// click when _clickActionAapplyLongPress is set.
		/// </summary>
		private readonly Action<PelsaroButton> _clickAction;
		private readonly bool _clickActionAapplyLongPress;

		/// <summary>
		/// Id of the parent conditional button, or whatever GetId returns for null; when non-null
		/// it is used instead of the control id as the cache key and makes cache hits go through
		/// ReloadButton.
		/// </summary>
		private readonly object _parentButtonId;

		private Context _context;
		private TextView _imageLabel;
		private StateNotifableImageButton _imageButton;
		private LinearLayout _layout;

		/// <summary>
		/// Process id captured in CreateView; OnClick drops clicks once the view model's current
		/// process differs from it.
		/// </summary>
		private string _currentProcess;

		/// <summary>
		/// Creation time for the one-second guard against clicks just after a rotation.
		/// </summary>
		private DateTime _createdTime;
		/// <summary>
		/// Glyph builder set by GenerageImageDrawable for vector controls, then reused by
		/// SetDrawableTypeAsCurrent and ReTheme.
		/// </summary>
		private GlyphiconDrawableBuilder _vectorIcon;
		private string _buttonName;

		public PelsaroButton(DynamicButtonControl control, LabelLocation labelDisplayLocation = LabelLocation.Above,
			bool alwaysDispalyLabel = false, Action<PelsaroButton> clickAction = null,
			bool clickActionAapplyLongPress = false, DynamicConditionalButton parentButton = null)
			: base(control)
		{
			_labelLabelDisplayLocation = labelDisplayLocation;
			_alwaysDisplayLabel = alwaysDispalyLabel;
			_clickAction = clickAction;
			_clickActionAapplyLongPress = clickActionAapplyLongPress;
			_parentButtonId = DynamicControlsRoot.GetId(parentButton);
		}

		/// <summary>
		/// Switches vector buttons to a fixed ButtonColor glyph and makes ReTheme do nothing; it
		/// must be set before CreateView to affect the first drawable.
		/// </summary>
		public bool RadioButton { get; set; }

		public TextView ImageLabel => _imageLabel;

		protected override LinearLayout CreateView(Context c)
		{
			var ctl = Control;
			var viewModel = ViewModel;
			_context = c;
			_currentProcess = viewModel?.CurrentProcess?.ProcessId;
			_createdTime = DateTime.Now;		
			_buttonName = Control.ControlName;

			// The metadata property's bag value wins when it is a non-empty string, otherwise the
			// control label. For example, a bag value "Go" gives "Go", while an empty value falls
			// back to Label, and a null control gives an empty string.
			var buttonText = !string.IsNullOrEmpty(ctl?.MetadataProperty) && (viewModel.PropertyBag?[ctl.MetadataProperty]?.ToString() is string s && s.Length > 0) ? s : ctl != null ? ctl.Label : string.Empty;
			var hasLabel = false;
			View button;

			var tag = _parentButtonId ?? ControlIdObject;
			// Caching only happens when the context implements IViewCache, has it enabled and
			// there is a key.
			var cache = tag != null && c is IViewCache cachingContext && cachingContext.Enabled ? cachingContext : null;
			var savedState = cache?.Get(tag) as CachedViews;
			// can't use the cached state if we're changing between buttons with and without labels
			if (savedState != null && savedState.ImageButton != null && (savedState.ImageLabel == null) !=
			    string.IsNullOrEmpty(buttonText))
			{
				// For example, cached views built with a label while the new text is empty fail
				// the check, so the views are rebuilt from scratch.
				savedState = null;
			}

			// Generated on both the fresh and cached paths, which also refreshes _vectorIcon for
			// vector controls.
			var drawable = GenerageImageDrawable(c, ctl, viewModel);
			if (savedState == null)
			{
				_layout = new LinearLayout(c)
				{
					LayoutParameters = new ViewGroup.LayoutParams(
						ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.WrapContent),
					Orientation = _labelLabelDisplayLocation == LabelLocation.Right ? Orientation.Horizontal : Orientation.Vertical,
					Tag = ctl?.ControlName
				};
				// The image layout is used when there is an image or no text at all; text without
				// an image falls through to a plain rounded Button.
				if (drawable != null || string.IsNullOrEmpty(buttonText))
				{
					// if this button doesn't have a label, don't impose a fixed height on it
					_layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.MatchParent);

					_imageButton = new StateNotifableImageButton(c)
					{
						ContentDescription = ctl?.ControlName
					};

					_imageButton.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
					_imageButton.SetScaleType(ImageView.ScaleType.FitXy);

					if (drawable != null)
					{
						_imageButton.SetImageDrawable(drawable);
						_imageButton.SetAdjustViewBounds(true);
					}

					button = _imageButton;

					if (!string.IsNullOrEmpty(buttonText))
					{
						// Unless the label is always displayed, it is shown only while pressed;
						// Hook hides it at first and the pressed handler toggles it.
						hasLabel = !_alwaysDisplayLabel;
						_imageLabel = CreateLabel(c, _imageButton, buttonText);
					}
				}
				else
				{
					button = new Button(c)
					{
						Text = buttonText,
						ContentDescription = Control?.ControlName,
						Background = new ShapeDrawableBuilder(c).Corners(6)
							.Solid(ThemeProvider.ButtonColor)
							.WhenPressed(ThemeProvider.ButtonPressedColor)
							.WhenDisabled(ThemeProvider.Disabled)
							.Build()
					}.Theme(FontProvider.MediumTypeface, ThemeProvider.Background);
					// MarginStart and MarginEnd exist only from API 17, so older devices get
					// vertical margins only.
					if ((int) global::Android.OS.Build.VERSION.SdkInt >= 17)
					{
						button.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
							ViewGroup.LayoutParams.WrapContent, 1)
							{
								TopMargin = c.ConvertToPixels(5f),
								BottomMargin = c.ConvertToPixels(5f),
								MarginStart = c.ConvertToPixels(5f),
								MarginEnd = c.ConvertToPixels(5f)
							};
					}
					else
					{
						button.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
							ViewGroup.LayoutParams.WrapContent, 1)
							{
								TopMargin = c.ConvertToPixels(5f),
								BottomMargin = c.ConvertToPixels(5f)
							};
					}
				}

				// Adding the label before the button puts it above in the vertical layout.
				if (_imageLabel != null && _labelLabelDisplayLocation ==
				    LabelLocation.Above)
				{
					_layout.AddView(_imageLabel);
				}

				_layout.AddView(button);

				if (_imageLabel != null && (_labelLabelDisplayLocation ==
				    LabelLocation.Below || _labelLabelDisplayLocation == LabelLocation.Right))
				{
					_layout.AddView(_imageLabel);
				}
			}
			else
			{
				// Reuses every cached view as is, so the label location and layout orientation
				// stay as first built.
				_imageButton = savedState.ImageButton;
				_imageLabel = savedState.ImageLabel;
				_layout = savedState.Layout;
				button = savedState.Button;
				hasLabel = _imageLabel != null && !_alwaysDisplayLabel;

				if (_imageButton != null && drawable != null)
				{
					_imageButton.SetImageDrawable(drawable);
					_imageButton.SetAdjustViewBounds(true);
				}

				// A button under a conditional parent may now show a different child control, so
				// the whole definition is reapplied with force.
				if (_parentButtonId != null)
				{
					ReloadButton(ctl, force: true);
				}
				else
				{
					// Only the label or the plain button text is refreshed here; an image button
					// whose label already matches is left untouched.
					if (_imageLabel != null && _imageLabel.Text != buttonText)
					{
						_imageLabel.Text = buttonText ?? string.Empty;
					}
					else if (_imageButton == null)
					{
						if (button is Button b && b.Text != buttonText)
						{
							b.Text = buttonText;
						}
					}
				}

				// An Android view can have only one parent, so the cached layout is detached
				// before the caller adds it again.
				if (_layout.Parent is ViewGroup parent)
				{
					parent.RemoveView(_layout);
				}
			}

			if (hasLabel)
			{
				// Shows the label while the image button is pressed and hides it again on release.
				EventHandler<PressedStateChangedEventArgs> pressedHandler = (sender, args) =>
				{
					RunEventHandlerSafely(() =>
					{
						if (_imageLabel != null && args != null)
						{
							_imageLabel.Visibility = args.Pressed ? ViewStates.Visible : ViewStates.Invisible;
						}
					});
					AndroidControlHelpers.LogButtonPress(ctl?.ControlName);
				};
				_imageButton.PressedStateChanged += pressedHandler;
				// Cached views outlive this wrapper, so each handler is removed in cleanup to stop
				// handlers from piling up across CreateView calls.
				AddCleanup(() => _imageButton.PressedStateChanged -= pressedHandler);
			}

			if (_clickAction != null && _clickActionAapplyLongPress)
			{
				EventHandler<View.LongClickEventArgs> longClickHandler = (sender, args) =>
				{
					RunEventHandlerSafely(() => _clickAction(this));
					AndroidControlHelpers.LogButtonPress(ctl?.ControlName);
				};
				button.LongClick += longClickHandler;
				AddCleanup(() => button.LongClick -= longClickHandler);
			}

			button.Click += OnClick;
			AddCleanup(() => button.Click -= OnClick);

			// Syncs the label with the current bag value; a null value leaves the text unchanged.
			if (ctl?.MetadataProperty != null)
			{
				Update(new PropertyBagChangedEventArgs(ctl.ControlName, ctl.MetadataProperty,
					viewModel?.PropertyBag?[ctl.MetadataProperty]), null);
			}

			// Only freshly built views are stored, because a cache hit already has its entry.
			if (savedState == null && cache != null)
			{
				cache.Add(tag, savedState = new CachedViews
				{
					ImageButton = _imageButton,
					ImageLabel = _imageLabel,
					Layout = _layout,
					Button = button
				});
			}

			return _layout;
		}

		/// <summary>
		/// Filters out stale clicks, then runs the custom action or sends a ButtonClick action to
		/// the view model.
		/// </summary>
		private void OnClick(object sender, EventArgs args)
		{
			var activity = _context as MainActivity;
			AndroidControlHelpers.LogButtonPress(_buttonName);
			// After a rotation, clicks within one second of creation are dropped: a click 0.7 s
			// after CreateView is ignored, while one at 1.2 s goes through.
			if (activity != null && activity.JustRotated && DateTime.Now < _createdTime.Add(new TimeSpan(0, 0, 0, 1)))
			{
				return;
			}

			// ignore the click if the process has already started transitioning
			if (_currentProcess != ViewModel?.CurrentProcess?.ProcessId)
			{
				ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Debug,
					$"ignoring button click. current process {_currentProcess} is already moved on to {ViewModel?.CurrentProcess?.ProcessId}");
				return;
			}

			// Focus is cleared before acting on the click.
			activity?.ClearFocusOnControls();

			if (_clickAction != null)
			{
				RunEventHandlerSafely(() => _clickAction(this));
				return;
			}

			// The view model event runs on a thread pool thread, and Control and ViewModel are
			// read again inside the work item.
			ThreadPool.QueueUserWorkItem(o =>
			{
				var control = Control;
				var viewModel = ViewModel;
				if (viewModel != null && control != null)
				{
					viewModel.ProcessEvent(new DynamicFormAction
					{
						ActionSource = ActionSource.User,
						ActionType = ActionType.ButtonClick,
						Identifier = control.ControlName,
						Data = control.ActionData
					}, null);
				}
			});
		}

		/// <summary>
		/// Builds a centered 18pt-adjusted label with 2dp top padding. Its color comes from the
		/// first ButtonColorConditions entry whose condition is null or evaluates true (Item2
		/// parsed as a color), with ButtonColor as the default. It also zeroes the image button's
		/// top padding so the label sits against it.
		/// </summary>
		private TextView CreateLabel(Context c, StateNotifableImageButton imageButton, string butonLabel)
		{
			var control = Control;
			var viewModel = ViewModel;
			var lbl = new TextView(c)
			{
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.WrapContent),
				Gravity = GravityFlags.CenterHorizontal,
				Text = butonLabel,
				TextSize = FontProvider.GetAdjustedFontSize(18)
			};

			var padding = c.ConvertToPixels(2f);
			lbl.SetPadding(lbl.PaddingLeft, padding, lbl.PaddingRight, lbl.PaddingBottom);

			var color = ThemeProvider.ButtonColor;
			var context = EvaluationContext.FromBag(viewModel.PropertyBag);
			if (control.ButtonColorConditions != null && control.ButtonColorConditions.Any())
			{
				var colorInfo = control.ButtonColorConditions.FirstOrDefault(ct =>
					ct.Item1 == null || ct.Item1.Evaluate(context));
				if (colorInfo != null)
				{
					color = global::Android.Graphics.Color.ParseColor(colorInfo.Item2);
				}
			}
			lbl.Theme(FontProvider.MediumTypeface, color);

			imageButton.SetPadding(imageButton.PaddingLeft, 0, imageButton.PaddingRight, imageButton.PaddingBottom);

			return lbl;
		}

		/// <summary>
		/// A null definition blanks the image and hides the label. The same control name returns
		/// early unless forced. Otherwise it adopts the new definition, updates the layout tag and
		/// label (creating it if needed) and regenerates the drawable. It works on _imageButton, so
		/// it expects an image-button layout.
		/// </summary>
		public void ReloadButton(DynamicButtonControl btn, bool force = false)
		{
			var viewModel = ViewModel;
			if (btn == null)
			{
				_imageButton.SetImageDrawable(null);
				if (_imageLabel != null)
				{
					_imageLabel.Visibility = ViewStates.Gone;
				}

				return;
			}

			if (Control.ControlName == btn.ControlName && !force)
			{
				return;
			}

			var buttonText = !string.IsNullOrEmpty(btn.MetadataProperty) && viewModel.PropertyBag[btn.MetadataProperty]?.ToString() is string text && text.Length > 0 ? text : btn.Label;
			// The base definition is replaced before the drawable is generated, so later Control
			// reads see the new button.
			UpdateBaseControlDefinition(btn);
			_layout.Tag = btn.ControlName;
			if (_imageLabel != null)
			{ 
				_imageLabel.Text = buttonText;
				_imageLabel.Visibility = ViewStates.Visible;
			}
			else if (!string.IsNullOrEmpty(buttonText))
			{
				_imageLabel = CreateLabel(_context, _imageButton, buttonText);
				if (_labelLabelDisplayLocation == LabelLocation.Above)
				{
					// Index 0 places the new label before the button to match the Above layout.
					_layout.AddView(_imageLabel, 0);
				}
				else
				{
					_layout.AddView(_imageLabel);
				}
			}

			var drawable = GenerageImageDrawable(_context, btn, viewModel);
			_imageButton.SetImageDrawable(drawable);
			_imageButton.SetAdjustViewBounds(true);
		}

		/// <summary>
		/// Hides a press-only label once the view is hooked up; an always-displayed label keeps its
		/// visibility.
		/// </summary>
		public override void Hook()
		{
			if (_imageLabel != null && !_alwaysDisplayLabel)
			{
				_imageLabel.Visibility = ViewStates.Invisible;
			}
		}

		/// <summary>
		/// Copies the changed property value's text into the label when it differs; there is no
		/// label for plain buttons, so nothing happens for them.
		/// </summary>
		public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
		{
			RunEventHandlerSafely(() =>
			{
				if (Control != null && _imageLabel != null && e.PropertyValue != null
										  && e.PropertyValue.ToString() is var text && _imageLabel.Text != text)
				{
					_imageLabel.Text = text;
				}
			});
		}

		/// <summary>
		/// Visibility changes apply to the whole wrapper view, not only the inner button.
		/// </summary>
		protected override View FindViewToChangeVisbilityOf(DynamicControl ctl)
		{
			return MainView;
		}

		/// <summary>
		/// Vector buttons only recolor the existing glyph for the given state and keep their
		/// drawable. Other buttons swap in the named image for that state when one is found.
		/// </summary>
		public void SetDrawableTypeAsCurrent(global::Android.Content.Res.Resources r, ThemeProvider.ButtonState buttonState)
		{			
			var ctl = Control;
			if(ctl.VectorGraphics)
			{
				if(_vectorIcon != null)
				{
					switch(buttonState)
					{
						case ThemeProvider.ButtonState.Enabled: 
							_vectorIcon.Inner.SetColor(ThemeProvider.ButtonColor);
							break;
						case ThemeProvider.ButtonState.Pressed: 
							_vectorIcon.Inner.SetColor(ThemeProvider.ButtonPressedColor);
							break;
						case ThemeProvider.ButtonState.Disabled: 
							_vectorIcon.Inner.SetColor(ThemeProvider.Disabled);
							break;
					}
				}
				return; 
			}

			var drawable = ThemeProvider.GetDrawableByName(r, ctl.ImageName, buttonState);
			if (drawable != null)
			{
				_imageButton.SetImageDrawable(drawable);
			}
		}
		
		/// <summary>
		/// Only non-radio vector buttons are rebuilt: the glyph is reset, given the normal and
		/// pressed colors and set again, and the label takes lblColor.
		/// </summary>
		public void ReTheme(global::Android.Graphics.Color normal, global::Android.Graphics.Color pressed, global::Android.Graphics.Color lblColor)
		{
			var ctl = Control;
			if (!RadioButton && ctl.VectorGraphics)
			{
				_vectorIcon.Reset();
				_vectorIcon.WithColors(normal, pressed);
				_imageButton.SetImageDrawable(
					ctl.VectorStyle == VectorFontStyle.Image ? 
						_vectorIcon.Button(ctl.VectorText).Build() : 
						_vectorIcon.Button(ctl.VectorText[0]).Build()
				);
				_imageLabel?.SetTextColor(lblColor);
			}
		}

		/// <summary>
		/// Priority order: vector glyph, then base64 RawImage, then isolated storage images, then a
		/// named resource, otherwise null.
		/// </summary>
		private Drawable GenerageImageDrawable(Context c, DynamicButtonControl ctl, DynamicFormViewModelShared vm)
		{
			if (ctl.VectorGraphics)
			{
				_vectorIcon = new GlyphiconDrawableBuilder(c, ctl.VectorStyle, !RadioButton);
				// Radio glyphs are built with the state-color flag off and given ButtonColor after
				// building.
				if (RadioButton)
				{
					var ret = ctl.VectorStyle == VectorFontStyle.Image ? 
						_vectorIcon.Button(ctl.VectorText).Build() : 
						_vectorIcon.Button(ctl.VectorText[0]).Build();
					_vectorIcon.Inner.SetColor(ThemeProvider.ButtonColor);
					return ret;
				}
				else 
				{
					var context = EvaluationContext.FromBag(vm.PropertyBag);
					// The first entry whose condition is null or true sets the glyph colors: Item2
					// for normal and Item3 for pressed.
					if (ctl.ButtonColorConditions != null && ctl.ButtonColorConditions.Any())
					{
						var colorInfo = ctl.ButtonColorConditions.FirstOrDefault(ct =>
							ct.Item1 == null || ct.Item1.Evaluate(context));
						if (colorInfo != null)
						{
							_vectorIcon.WithColors(global::Android.Graphics.Color.ParseColor(colorInfo.Item2),
								global::Android.Graphics.Color.ParseColor(colorInfo.Item3));
						}
					}
					// Image style uses the whole VectorText, while other styles use only its first
					// character.
					return ctl.VectorStyle == VectorFontStyle.Image ? 
						_vectorIcon.Button(ctl.VectorText).Build() : 
						_vectorIcon.Button(ctl.VectorText[0]).Build();
				}
			}
			
			if (!string.IsNullOrEmpty(ctl.RawImage))
			{
				var data = Convert.FromBase64String(ctl.RawImage);
				// The first decode only reads the bounds into opts, and the second decode with the
				// same options yields the bitmap.
				var opts = new global::Android.Graphics.BitmapFactory.Options {InJustDecodeBounds = true};
				global::Android.Graphics.BitmapFactory.DecodeByteArray(data, 0, data.Length, opts);
				opts.InJustDecodeBounds = false;
				var state = new global::Android.Graphics.Drawables.StateListDrawable();
				// An empty state set matches every state, so the one bitmap is shown whether
				// enabled, pressed or disabled.
				state.AddState(new int[0],
					new global::Android.Graphics.Drawables.BitmapDrawable(c.Resources,
						global::Android.Graphics.BitmapFactory.DecodeByteArray(data, 0, data.Length, opts)));

				return state;
			}

			if (ctl.SourceImageFromIsolatedStorage)
			{
				// Each state loads its own image from isolated storage, and any missing one falls
				// back to FallbackImage for that state.
				var highlighted = GetDrawable(c, ctl.HighlightedImageName, ctl.FallbackImage,
					ThemeProvider.ButtonState.Pressed);
				var enabled = GetDrawable(c, ctl.ImageName, ctl.FallbackImage, ThemeProvider.ButtonState.Enabled);
				var disabled = GetDrawable(c, ctl.DisabledImageName, ctl.FallbackImage, ThemeProvider.ButtonState.Disabled);
				return ThemeProvider.GenerateDrawable(highlighted, enabled, disabled);
			}

			if (!string.IsNullOrEmpty(ctl.ImageName))
			{
				return ThemeProvider.GenerateDrawable(ctl.ImageName, c.Resources);
			}

			return null;
		}

		/// <summary>
		/// Loads a bitmap from isolated storage, or else the themed fallback drawable for the given
		/// button state.
		/// </summary>
		private Drawable GetDrawable(Context c, string imageName, string fallbackImageName, ThemeProvider.ButtonState buttonState)
		{
			var isoBitmap = Util.ImageHelper.LoadFromIsolatedStorage(imageName);
			return isoBitmap != null
				? new BitmapDrawable(c.Resources, isoBitmap)
				: ThemeProvider.GetDrawableByName(c.Resources, fallbackImageName, buttonState);
		}

		/// <summary>
		/// Views kept in the context cache so a recreated wrapper can reattach the same layout
		/// instead of building it again.
		/// </summary>
		private class CachedViews
		{
			public TextView ImageLabel;
			public StateNotifableImageButton ImageButton;
			public LinearLayout Layout;
			public View Button;
		}
	}
}
