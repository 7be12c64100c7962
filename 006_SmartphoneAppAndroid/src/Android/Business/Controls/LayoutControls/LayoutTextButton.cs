/*
 * Builds a themed text button inside a vertical LinearLayout wrapper, and can reuse the button
 * from a view cache. The cache key is a parent button's id when one was given, otherwise the
 * control's own id. The colors come from the first matching color condition, and the label comes
 * from a property-bag value or from the definition. A click is dropped right after a rotation, or
 * when the view model's current process has changed since the view was created. Otherwise the
 * click runs an injected action, or queues a Scan action on the thread pool. Each CreateView
 * registers cleanups that detach the handlers it attached.
 */
using System;
using System.Threading;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Controls.LayoutControls;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Rect = Android.Graphics.Rect;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Widget;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
	public class LayoutTextButton : SimpleLayoutWrapper<LayoutTextButtonDefinition, LinearLayout>
	{
        /// <summary>
        /// When set, this replaces the default Scan action on click. When
        /// _clickActionAapplyLongPress is also true, it runs on long press as well.
        /// </summary>
        private readonly Action<LayoutTextButton> _clickAction;
        private readonly bool _clickActionAapplyLongPress;
        private readonly object _parentButtonId;
        private Context _context;

        public LayoutTextButton(LayoutTextButtonDefinition control, GravityFlags parentGravity, int spacing,
            LabelLocation labelDisplayLocation = LabelLocation.Above, bool alwaysDispalyLabel = false, Action<LayoutTextButton> clickAction = null, bool clickActionAapplyLongPress = false, DynamicConditionalButton parentButton = null, bool grow = false) :
			base(control, parentGravity, spacing, false)
		{
            this._clickAction = clickAction;
            this._clickActionAapplyLongPress = clickActionAapplyLongPress;
            // A non-null parent id replaces ControlIdObject as the cache key and forces
            // ReloadButton when the cache has an entry.
            this._parentButtonId = DynamicControlsRoot.GetId(parentButton);
            this._grow = grow;
        }

        private StateNotifableImageButton _imageButton;
        private LinearLayout _layout;
        /// <summary>
        /// This is recorded in CreateView. OnClick compares it with the view model's current
        /// process, so clicks on a screen from a process that has moved on are ignored.
        /// </summary>
        private string _currentProcess;
		private DateTime _createdTime;
		private string _buttonName;
		private bool _grow;

        protected override LinearLayout CreateView(Context c)
        {
            var ctl = this.Control;
            DynamicFormViewModelShared viewModel = this.ViewModel;
            _context = c;

            _currentProcess = viewModel.CurrentProcess?.ProcessId;

            _createdTime = DateTime.Now;
            _buttonName = Control.ControlName;

            // The property-bag value is used when MetadataProperty is set and the value's string
            // form is not empty. Otherwise the definition's Label is used, and a null control
            // gives an empty string. For example, a bag value of 5 gives "5", while an empty
            // string in the bag falls back to Label.
            string label = (ctl != null) ? ((!string.IsNullOrEmpty(ctl.MetadataProperty) && viewModel.PropertyBag?[ctl.MetadataProperty]?.ToString()?.Length > 0) ? viewModel.PropertyBag?[ctl.MetadataProperty]?.ToString() : ctl.Label) : string.Empty;

            var id = this._parentButtonId ?? this.ControlIdObject;

            var cache = c as IViewCache; var viewCache = (id != null && cache != null && cache.Enabled) ? cache : null;
            CachedViews cachedViews = viewCache?.Get(id) as CachedViews;
            View button;
            if (cachedViews == null)
            {
                // Set up layout parameters
                LinearLayout.LayoutParams parameters;
                // Explicit constraints take precedence. Otherwise, with grow set, a width of 0 and
                // a weight of 1 make the button share the leftover width of a horizontal parent.
                // Without grow, the button wraps its content.
                if (ctl.Constraints != null)
                {
                    parameters = LayoutControlHelper.GetLayoutParams(ctl.Constraints, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                }
                else
                {
                    if (_grow)
                    {
                        parameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                    } else
                    {
                        parameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    }

                }

                // The 5dp margins are applied whichever branch produced the parameters.
                parameters.SetMargins(c.ConvertToPixels(5.0f), c.ConvertToPixels(5.0f), c.ConvertToPixels(5.0f), c.ConvertToPixels(5.0f));
                this._layout = new LinearLayout(c) { LayoutParameters = parameters, Orientation = Orientation.Vertical, Tag = this.Control?.ControlName };

                // Set up button colors
                Color buttonColor = ThemeProvider.ButtonColor;
                Color buttonPressedColor = ThemeProvider.ButtonPressedColor;
                EvaluationContext evaluationContext = EvaluationContext.FromBag(viewModel.PropertyBag);
                // The first entry whose condition evaluates true wins, and later entries are
                // ignored. A null condition counts as a match because of "?? true".
                if (ctl.ButtonColorConditions != null)
                {
                    foreach (Tuple<ICondition, string, string> colors in ctl.ButtonColorConditions)
                    {
                        if (colors.Item1?.Evaluate(evaluationContext) ?? true)
                        {
                            buttonColor = Color.ParseColor(colors.Item2);
                            buttonPressedColor = Color.ParseColor(colors.Item3);
                            break;
                        }
                    }
                }

                // The rounded drawable, with its pressed and disabled states, becomes the
                // background of the wrapper layout rather than of the Button itself.
                var drawableBase = new ShapeDrawableBuilder(c).Corners(8).Solid(buttonColor).WhenPressed(buttonPressedColor)
                   .WhenDisabled(ThemeProvider.Disabled).Build();

                // The negative top margin of -5dp pulls the button up inside its wrapper.
                Button textButton = new Button(c) { LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { TopMargin = c.ConvertToPixels(-5f), MarginStart = c.ConvertToPixels(2f), MarginEnd = c.ConvertToPixels(2f), } };

                textButton.Text = label;
                textButton.ContentDescription = this.Control?.ControlName;

                // The view returned by Theme is the one added to the layout, cached, and wired for
                // clicks.
                button = ThemingExtensions.Theme(textButton, FontProvider.MediumTypeface, ThemeProvider.Background, buttonColor);

                if (!string.IsNullOrEmpty(ctl.ShadowColor))
                {
                    this._layout.Background = LayoutControlHelper.CreateShadow(c, drawableBase, ctl.ShadowColor, ctl.ShadowOpacity, 8, (int)ctl.ShadowOffset);
                }
                else {
                    this._layout.Background = drawableBase;
                }       
                this._layout.AddView(button);
            }
            else
            {
                // Only the button is cached. The wrapper layout is recovered as the button's
                // parent.
                button = cachedViews.Button;
                this._layout = button.Parent as LinearLayout;

                if (this._parentButtonId != null)
                {
                    // A cached button reused under a parent id may carry another definition's
                    // label and tag. Forcing the reload re-applies the current definition even
                    // when the control names match.
                    this.ReloadButton(ctl, true);
                }
                else if (this._imageButton == null)
                {
                    // The text is written only when it differs from the label just computed.
                    if (button is Button asText && asText.Text != label)
                    {
                        asText.Text = label;
                    }
                   

                }

                (this._layout.Parent as ViewGroup)?.RemoveView(this._layout);
            }

            // AddCleanup pairs each subscription with its removal. This way a cached button reused
            // by a later CreateView does not collect extra handlers once the earlier cleanups have
            // run.
            if (_clickAction != null && _clickActionAapplyLongPress)
            {
                EventHandler<View.LongClickEventArgs> longClickHandler = delegate (object sender, View.LongClickEventArgs args)
                {
                    this.RunEventHandlerSafely(() =>
                    {
                        this._clickAction.Invoke(this);
                    });

                    AndroidControlHelpers.LogButtonPress(ctl?.ControlName);
                };
                button.LongClick += longClickHandler;
                this.AddCleanup(() =>
                {
                    button.LongClick -= longClickHandler;
                });
            }
            // The click handler is attached on every CreateView, including cache hits, because the
            // matching cleanup removes it.
            button.Click += this.OnClick;
            AddCleanup(() => button.Click -= this.OnClick);

            // update the cache of existing views.
            if (cachedViews == null && viewCache != null)
            {
                // Caching the button alone is enough, because the layout is reached again through
                // the button's Parent.
                cachedViews = new CachedViews() { Button = button };
                viewCache.Add(id, cachedViews);
            }
            
            // Hook up binding
            if (ctl?.MetadataProperty != null)
            {
                this.Update(new PropertyBagChangedEventArgs(ctl.ControlName, ctl.MetadataProperty, viewModel?.PropertyBag?[ctl.MetadataProperty]), null);
            }
            
            return this._layout;
        }

        class CachedViews
		{
			public View Button;
		}

		/// <summary>
		/// The button press is logged before any check, so dropped clicks are logged too.
		/// </summary>
		private void OnClick(object sender, EventArgs args)
		{
			MainActivity main = this._context as MainActivity;
			AndroidControlHelpers.LogButtonPress(_buttonName);

			// Clicks within one second of creation are dropped while MainActivity reports
			// JustRotated. For example, a click 0.7 s after creation is dropped, while one at 1.2
			// s goes through.
			if (main != null && main.JustRotated && DateTime.Now < _createdTime.Add(new TimeSpan(0, 0, 0, 1)))
			{
				return;
			}

			if (this._currentProcess != (this.ViewModel?.CurrentProcess?.ProcessId))
			{
				ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, "ignoring button click. current process " + this._currentProcess + " is already moved on to " + this.ViewModel?.CurrentProcess?.ProcessId);
				return;
			}

			// Cleanup keyboard if displayed
			main?.ClearFocusOnControls();

			// Replace the action with a direct action, if provided
			if (_clickAction != null)
			{
				this.RunEventHandlerSafely(() =>
				{
					this._clickAction.Invoke(this);
				});
				return;
			}

			// Control and ViewModel are read inside the work item, so the values current at that
			// time are used, and the work item stops if either is null. The action data is
			// HostObject when set, otherwise the definition's ActionData.
			ThreadPool.QueueUserWorkItem(o =>
			{
				LayoutTextButtonDefinition ctl = this.Control;
				DynamicFormViewModelShared viewModel = this.ViewModel;
									
				if (viewModel == null || ctl == null)
				{
					return;
				}

				viewModel.ProcessEvent(new DynamicFormAction()
				{
					ActionSource = ActionSource.UserInterface,
					ActionType = ActionType.Scan,
					Identifier = ctl.ControlName,
					Data = (this.HostObject ?? this.Control.ActionData)
				});
			});
		}

		/// <summary>
		/// A null definition clears the image. The same control name without force does nothing.
		/// Otherwise the label is recomputed in the same way as in CreateView, the base definition
		/// and the layout tag are replaced, and the text is set on the wrapper's first child if
		/// that child is a Button.
		/// </summary>
		public void ReloadButton(LayoutTextButtonDefinition btn, bool force = false)
		{
			DynamicFormViewModelShared viewModel = this.ViewModel;
			if (btn == null)
			{
				this._imageButton?.SetImageDrawable(null);
				return;
			}

			if (this.Control.ControlName == btn.ControlName && !force)
			{
				return;
			}

			string label = (!string.IsNullOrEmpty(btn.MetadataProperty) && viewModel.PropertyBag[btn.MetadataProperty]?.ToString()?.Length > 0) ? viewModel.PropertyBag[btn.MetadataProperty]?.ToString() : btn.Label;

			UpdateBaseControlDefinition(btn);
						
			this._layout.Tag = btn.ControlName;
			if (this._layout.GetChildAt(0) is Button textButton)
			{
				textButton.Text = label;
			}
        }

		public override void Hook()
		{
		}

		public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
		{
            this.RunEventHandlerSafely(() =>
            {
            });
        }

		/// <summary>
		/// Visibility changes apply to MainView for any definition passed in.
		/// </summary>
		protected override View FindViewToChangeVisbilityOf(LayoutControlDefinition ctl)
		{
			return this.MainView;
		}

        public enum LabelLocation
		{
            Above,
            Below
        }
    }
}
