/*
 * Builds a tappable icon button for a dynamic form: a square vertical layout holding a vector-font
 * glyph and an optional text label above or below it, optionally wrapped in a centering outer
 * layout. When the context offers an enabled view cache, the built views are stored under
 * ControlIdObject and reused on later CreateView calls, detached from their old parents first. A
 * tap either runs the callback given to the constructor or queues a ProcessForm action on the view
 * model from a thread-pool thread. Taps are dropped right after a rotation or once the view model
 * has moved to another process. Colors come from the first matching entry in
 * ButtonColorConditions, and Update and Refresh reapply label text and theming when the property
 * bag changes.
 */
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using AndroidX.AppCompat.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Serilog;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    /// <summary>
    /// Glyph-plus-label button wrapper; CreateView must run before OnClick, Update, Refresh or
    /// Resize, because those use the view fields it assigns.
    /// </summary>
    public class LayoutImageButton : SimpleLayoutWrapper<LayoutImageButtonDefinition, LinearLayout>, IRefreshControlHost
    {
        /// <summary>
        /// Appended to the control name to form the label view's Tag, so the label can be told
        /// apart from the glyph, which is tagged with the bare control name.
        /// </summary>
        public static string ButtonLabelName = "imagebuttonlabel";
        private readonly LabelLocation _labelLabelDisplayLocation;
        private readonly Action<LayoutImageButton> _clickAction;
        /// <summary>
        /// When true, a long press runs the same click callback as a normal tap.
        /// </summary>
        private readonly bool _clickActionAapplyLongPress;

        private Context _context;
        private TextView _imageLabel;
        private TextView _imageButton;
        private SquareLayout _layout;
        /// <summary>
        /// Only assigned when equal distribution is requested and the definition has no
        /// constraints; otherwise it stays null and the square layout is the root view.
        /// </summary>
        public LinearLayout _outer;
        /// <summary>
        /// Process id captured when the view was built; OnClick compares it with the live process
        /// id and ignores taps that arrive after the form has moved on.
        /// </summary>
        private string _currentProcess;
        /// <summary>
        /// Start of the one-second window in which taps are ignored after an activity rotation.
        /// </summary>
        private DateTime _createdTime;
        private string _buttonName;
        /// <summary>
        /// Holds dp until CreateView converts it to pixels in place just before it is used as a
        /// layout width.
        /// </summary>
        private int? _fixedWidth;
        private bool _equalDistribution;
        public enum LabelLocation
        {
            Above,
            Below
        }

        /// <summary>
        /// A fixedWidth passed here takes precedence over the definition's FixedWidth, which is
        /// only read when this argument is null.
        /// </summary>
        public LayoutImageButton(LayoutImageButtonDefinition control, GravityFlags parentGravity, int spacing,
            bool equalDistribution = false,
            int? fixedWidth = null,
            LabelLocation labelDisplayLocation = LabelLocation.Above, Action<LayoutImageButton> clickAction = null,
            bool clickActionAapplyLongPress = false) :
            base(control, parentGravity, spacing, false)
        {
            _labelLabelDisplayLocation = labelDisplayLocation;
            _clickAction = clickAction;
            _clickActionAapplyLongPress = clickActionAapplyLongPress;
            _fixedWidth = fixedWidth;
            _equalDistribution = equalDistribution;
        }

        public int? ShrinkFontSize { get; set; }

        /// <summary>
        /// Either builds the view tree from the definition or reuses cached views, then wires click
        /// handlers, applies the initial property-bag value, caches new views and applies theme
        /// colors. Returns the outer layout in the equal-distribution case, otherwise the square
        /// layout.
        /// </summary>
        protected override LinearLayout CreateView(Context c)
        {
            var ctl = Control;
            var viewModel = ViewModel;
            this._context = c;
            _currentProcess = ViewModel?.CurrentProcess?.ProcessId;
            _createdTime = DateTime.Now;
            _buttonName = ctl.ControlName;
            ShrinkFontSize = ctl.ShrinkFontSize;
            // Falls back to the definition's width only when the constructor supplied none.
            if (_fixedWidth == null)
                _fixedWidth = ctl.FixedWidth;
            // The label prefers the property-bag value named by MetadataProperty when it is
            // non-empty; otherwise it uses the definition's Label. For example, if the bag holds
            // "Open" the label reads "Open" regardless of Label.
            var buttonLabel =
                ctl != null && !string.IsNullOrEmpty(ctl.MetadataProperty) &&
                !string.IsNullOrEmpty(viewModel?.PropertyBag?[ctl.MetadataProperty]?.ToString())
                    ? viewModel?.PropertyBag?[ctl.MetadataProperty]?.ToString()
                    : ctl != null ? ctl.Label : string.Empty;


            var buttonOuterBorderSizePixels = c.ConvertToPixels(2f);
            // Caching is used only when the control has an id and the context is an IViewCache
            // with Enabled set.
            var cache = ControlIdObject != null && c is IViewCache viewCache && viewCache.Enabled ? viewCache : null;
            var cachedViews = cache?.Get(ControlIdObject) as CachedViews;
            // A cached entry is discarded when label presence changed: if it was built without a
            // label but the text is now non-empty, or the reverse, the tree is rebuilt so the
            // label view exists exactly when needed.
            if (cachedViews != null && (cachedViews.ImageButton != null &&
                                        (string.IsNullOrEmpty(buttonLabel) != (cachedViews.ImageLabel == null))))
                cachedViews = null;
            if (cachedViews == null)
            {
                LinearLayout.LayoutParams layoutParams = null;
                var percentage = 0;
                // With constraints the width is 0 and weight decides the size, defaulting to 0.5.
                // Each PercentageLayoutConstraint replaces it, so the last one wins; a Percentage
                // of 25 gives weight 0.25.
                if (ctl.Constraints != null)
                {
                    layoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.5f);

                    foreach (var constraint in ctl.Constraints)
                    {
                        if (constraint is PercentageLayoutConstraint c1)
                        {
                            percentage = c1.Percentage;
                            layoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent,
                                c1.Percentage / 100f);
                        }
                    }
                }
                else
                {
                    // Equal distribution gives the outer layout weight 1, so siblings share the
                    // row evenly, and centers the wrap-content square layout inside it.
                    if (_equalDistribution)
                    {
                        layoutParams =
                            new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                        _outer = new LinearLayout(c) { LayoutParameters = layoutParams, Orientation = Orientation.Horizontal, Tag = ctl?.ControlName };
                        _outer.SetGravity(GravityFlags.CenterHorizontal);
                        layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                            ViewGroup.LayoutParams.WrapContent);
                    }
                    else if (_fixedWidth != null)
                    {
                        _fixedWidth = c.ConvertToPixels(_fixedWidth.Value);
                        layoutParams = new LinearLayout.LayoutParams(_fixedWidth.Value,
                            ViewGroup.LayoutParams.WrapContent);
                    }
                    else
                        layoutParams =
                            new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                                ViewGroup.LayoutParams.WrapContent);
                }

                // Margins go on whichever params were chosen last, so in the equal-distribution
                // case they apply to the inner square layout, not the outer wrapper.
                layoutParams.SetMargins(Spacing, Spacing, Spacing, Spacing);
                // The second argument is true when the definition has no VectorText; the
                // percentage is handed to the square layout as well.
                _layout = new SquareLayout(c, string.IsNullOrEmpty(ctl.VectorText))
                {
                    LayoutParameters = layoutParams,
                    Orientation = Orientation.Vertical,
                    Tag = ctl.ControlName + SquareLayout.LayoutName,
                    Percentage = percentage,
                    IsCustom = ctl.VectorFontStyle == VectorFontStyle.Uni
                };
                _layout.SetGravity(GravityFlags.CenterHorizontal);
                var text = new TextView(c)
                {
                    Tag = ctl.ControlName,
                    ContentDescription = ctl.ControlName,
                    Text = !string.IsNullOrEmpty(ctl.VectorText) ? ctl.VectorText : "\uF00C"
                };

                var layoutParams1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent);
                // The negative top margin and matching side margins offset the glyph by the 2dp
                // border thickness computed above.
                layoutParams1.TopMargin = -buttonOuterBorderSizePixels;
                layoutParams1.MarginStart = buttonOuterBorderSizePixels;
                layoutParams1.MarginEnd = buttonOuterBorderSizePixels;
                text.LayoutParameters = layoutParams1;
                text.SetPadding(0, buttonOuterBorderSizePixels, 0, buttonOuterBorderSizePixels);
                // Percentage-sized buttons use a base size of 24 instead of the definition's
                // FontSize before the vector-font adjustment.
                text.SetTextSize(ComplexUnitType.Sp,
                    FontProvider.GetAdjustedVectorFontSize(percentage <= 0 ? ctl.FontSize : 24,
                        ctl.VectorFontStyle ?? VectorFontStyle.Solid));
                text.SetBackgroundColor(Color.Transparent);

                // Non-positive radii fall back to 8.
                var cornerRadius = ctl.BorderCornerRadius <= 0 ? 8 : ctl.BorderCornerRadius;
                // A border and background are drawn only when BorderColor is set; the background
                // is white unless BackgroundColor overrides it.
                if (!string.IsNullOrEmpty(ctl.BorderColor))
                {
                    var backgroundColor = Color.White;
                    var borderColor = ThemeProvider.ButtonColor;
                    if (!string.IsNullOrEmpty(ctl.BackgroundColor))
                        backgroundColor = Color.ParseColor(ctl.BackgroundColor);
                    if (!string.IsNullOrEmpty(ctl.BorderColor))
                        borderColor = Color.ParseColor(ctl.BorderColor);
                    Drawable border = new ShapeDrawableBuilder(c).Corners(cornerRadius).Border(1)
                        .Solid(backgroundColor, borderColor).Build();
                    // When a shadow color is given, the shadow drawable wraps the border rather
                    // than replacing it.
                    if (!string.IsNullOrEmpty(ctl.ShadowColor))
                        _layout.Background = LayoutControlHelper.CreateShadow(c, border, ctl.ShadowColor,
                            ctl.ShadowOpacity, cornerRadius, (int)ctl.ShadowOffset);
                    else
                        _layout.Background = border;
                    _layout.SetPadding(0, buttonOuterBorderSizePixels, buttonOuterBorderSizePixels,
                        buttonOuterBorderSizePixels);
                }

                _imageButton = text;
                // The label view is created only for non-empty text, and TextAbove decides whether
                // it is added before or after the glyph.
                if (!string.IsNullOrEmpty(buttonLabel))
                    _imageLabel = CreateLabel(c, buttonLabel, percentage > 0);
                if (_imageLabel != null && ctl.TextAbove)
                    _layout.AddView(_imageLabel);
                _layout.AddView(_imageButton);
                if (_imageLabel != null && !ctl.TextAbove)
                    _layout.AddView(_imageLabel);
            }
			else
			{
                _imageButton = cachedViews.ImageButton;
                _imageLabel = cachedViews.ImageLabel;
                _layout = cachedViews.Layout;
                _outer = cachedViews.OuterLayout;
                // Reused views keep their old text, so a changed label is written back; a null
                // label becomes an empty string.
                if (_imageLabel != null && _imageLabel.Text != buttonLabel)
                    _imageLabel.Text = buttonLabel ?? string.Empty;
                else if (_imageButton is Button button && button.Text != buttonLabel)
                    button.Text = buttonLabel;
                // An Android view can have only one parent, so cached views are removed from their
                // previous parent before being returned and attached again.
                if (_layout.Parent is ViewGroup parent)
                    parent.RemoveView(_layout);
                if (_outer?.Parent is ViewGroup outerParent)
                    outerParent.RemoveView(_outer);
            }

            // Each handler attached here is registered with AddCleanup so it is detached again,
            // which keeps cached views from collecting duplicate handlers.
            if (_clickAction != null && _clickActionAapplyLongPress)
            {
                EventHandler<View.LongClickEventArgs> longClickHandler = (sender, args) =>
                {
                    RunEventHandlerSafely(() =>
                    {
                        _clickAction(this);
                    });

                    AndroidControlHelpers.LogButtonPress(ctl?.ControlName);
                };
                _layout.LongClick += longClickHandler;
                AddCleanup(() => _layout.LongClick -= longClickHandler);
            }
            _layout.Click += OnClick;
            AddCleanup(() => _layout.Click -= OnClick);

            // Runs Update once with the current bag value so the label and theme match the bag
            // from the start.
            if (ctl?.MetadataProperty != null)
                Update(
                    new PropertyBagChangedEventArgs(ctl.ControlName, ctl.MetadataProperty, viewModel?.PropertyBag?[ctl.MetadataProperty]),
                    null);

            // Only freshly built views are added to the cache; reused ones are already stored.
            if (cachedViews == null && cache != null)
            {
                cachedViews = new CachedViews
                {
                    ImageButton = _imageButton,
                    ImageLabel = _imageLabel,
                    OuterLayout = _outer,
                    Layout = _layout
                };

                cache.Add(ControlIdObject, cachedViews);
            }

            // Theming runs on both paths, so reused views pick up colors for the current property
            // bag.
            ThemeLayoutImageButton(viewModel, ctl);

            if (_equalDistribution && _outer != null)
            {
                _outer.AddView(_layout);
                return _outer;
            }
            else
                return _layout;
        }

        /// <summary>
        /// Holds the views of one built button so a later CreateView for the same ControlIdObject
        /// can reuse them.
        /// </summary>
        private class CachedViews
        {
            public TextView ImageLabel;
            public TextView ImageButton;
            public LinearLayout OuterLayout;
            public SquareLayout Layout;
        }

        /// <summary>
        /// Chooses the first ButtonColorConditions entry whose condition is null or evaluates true;
        /// a null condition therefore acts as a catch-all. Item2 is the normal color and Item3 the
        /// pressed color, and with no match the theme defaults remain.
        /// </summary>
        private void ThemeLayoutImageButton(DynamicFormViewModelShared vm, LayoutImageButtonDefinition ctl)
        {
            var ec = EvaluationContext.FromBag(vm.PropertyBag);
            var buttonColor = ThemeProvider.ButtonColor;
            var buttonPressedColor = ThemeProvider.ButtonPressedColor;
            if (ctl.ButtonColorConditions != null && ctl.ButtonColorConditions.Any())
            {
                var buttonColorRecord = ctl.ButtonColorConditions.FirstOrDefault(ct =>
                    ct.Item1 == null || ct.Item1.Evaluate(ec));
                if (buttonColorRecord != null)
                {
                    buttonColor = Color.ParseColor(buttonColorRecord.Item2);
                    buttonPressedColor = Color.ParseColor(buttonColorRecord.Item3);
                }
            }

            if (_imageLabel != null)
            {
                // The label uses its own conditional color when one resolves, otherwise the chosen
                // button color; its typeface comes from the first matching font-weight entry, else
                // medium.
                var currentLabelColor = ctl.GetLabelColor(vm.PropertyBag);
                var fontWeightRecord = ctl.FontWeightConditions?.FirstOrDefault(c =>
                    c.Item1 == null || c.Item1.Evaluate(EvaluationContext.FromBag(vm.PropertyBag)));
                _imageLabel.Theme(
                    fontWeightRecord != null
                        ? FontProvider.GetFontWeightForLayout(fontWeightRecord.Item2)
                        : FontProvider.MediumTypeface,
                    !string.IsNullOrEmpty(currentLabelColor) ? Color.ParseColor(currentLabelColor) : buttonColor, null,
                    null);
            }

            // The glyph gets a state-dependent color: normal, pressed and the theme's disabled
            // color.
            var sector = new ColorBuilder(buttonColor).WhenPressed(buttonPressedColor)
                .WhenDisabled(ThemeProvider.Disabled)
                .Build();
            _imageButton.Theme(FontProvider.GetVectorFont(ctl.VectorFontStyle ?? VectorFontStyle.Solid),
                null, sector, null);
            _layout.Invalidate();
        }

        /// <summary>
        /// Applies the rotation and process guards, clears focus, then either runs the supplied
        /// callback or sends the default form action.
        /// </summary>
        private void OnClick(object sender, EventArgs args)
        {
            var sourceActivity = _context as MainActivity;
            AndroidControlHelpers.LogButtonPress(_buttonName);
            // Ignores taps within one second of creation when the MainActivity reports
            // JustRotated.
            if (sourceActivity != null && sourceActivity.JustRotated &&
                DateTime.Now < _createdTime.Add(new TimeSpan(0, 0, 0, 1)))
            {
                //ignore click events right after activity rotation
                return;
            }

            if (_currentProcess != ViewModel?.CurrentProcess?.ProcessId)
            {
                ServiceRegistry.RequestService<ILoggingHandler>()
                    ?.LogMessage(LoggingLevel.Information,
                        "ignoring button click. current process " + _currentProcess + " is already moved on to " +
                        ViewModel?.CurrentProcess?.ProcessId);
                return;
            }
            sourceActivity?.ClearFocusOnControls();
            if (_clickAction != null)
            {
                // A supplied callback replaces the default ProcessForm action entirely.
                RunEventHandlerSafely(() => _clickAction(this));
                return;
            }
            // Queued on the thread pool so event processing does not run on the UI thread; Control
            // and ViewModel are read when the work item runs and skipped if either is null.
            ThreadPool.QueueUserWorkItem(o =>
            {
                var ctl = Control;
                var viewModel = ViewModel;
                if (viewModel != null && ctl != null)
                    viewModel.ProcessEvent(new DynamicFormAction
                    {
                        ActionSource = ActionSource.Control,
                        ActionType = ActionType.ProcessForm,
                        Identifier = ctl.ControlName,
                        Data = ctl.ActionData
                    });
            }, null);
        }

        /// <summary>
        /// Creates the label view. On SDK levels above 27 a plain TextView auto-sizes uniformly
        /// between 2 and 18 sp in 1 sp steps. Otherwise it is swapped for an AppCompatTextView,
        /// which gets a fixed 17 sp (scale of 2 or less) or 18 sp in percentage layouts and the
        /// same auto-size range elsewhere. The initial color is Item2 of the first matching color
        /// condition.
        /// </summary>
        private TextView CreateLabel(Context c, string butonLabel, bool usedPercentage)
        {
            var ctl = Control;
            var viewModel = ViewModel;
            TextView textView = new TextView(c)
            {
                Tag = ctl.ControlName + ButtonLabelName,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent),
                Gravity = GravityFlags.CenterHorizontal,
                Text = butonLabel
            };
            if ((int)Build.VERSION.SdkInt > 27)
                AndroidX.Core.Widget.TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(textView, 2, 18, 1, (int)ComplexUnitType.Sp);
            else
            {
                textView =
                    new
                        AppCompatTextView(c)
                        {
                            Tag = ctl.ControlName + ButtonLabelName,
                            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                ViewGroup.LayoutParams.WrapContent),
                            Gravity = GravityFlags.CenterHorizontal,
                            Text = butonLabel
                        };
                if (usedPercentage)
                    textView.SetTextSize(ComplexUnitType.Sp,
                        FontProvider.GetAdjustedFontSize(c.GetScale() <= 2 ? 17 : 18));
                else
                    AndroidX.Core.Widget.TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(textView,
                        2, 18, 1, (int)ComplexUnitType.Sp);
            }
            var buttonColor = ThemeProvider.ButtonColor;
            var ec = EvaluationContext.FromBag(viewModel.PropertyBag);
            if (ctl.ButtonColorConditions != null && ctl.ButtonColorConditions.Any())
            {
                var buttonColorRecord = ctl.ButtonColorConditions.FirstOrDefault(ct =>
                    ct.Item1 == null || ct.Item1.Evaluate(ec));
                if (buttonColorRecord != null)
                    buttonColor = Color.ParseColor(buttonColorRecord.Item2);
            }

            textView.Theme(FontProvider.MediumTypeface, buttonColor, null, null);
            return textView;
        }

        /// <summary>
        /// Nothing to hook; the click handlers are attached in CreateView.
        /// </summary>
        public override void Hook()
        {
        }

        /// <summary>
        /// Writes a non-null property value into the label when it differs, then re-themes. A null
        /// value leaves the text as it is, and without a label nothing happens at all, including no
        /// re-theme.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var ctl = Control;
                if (ctl != null && _imageLabel != null)
                {
                    if (e.PropertyValue != null)
                    {
                        var newText = e.PropertyValue.ToString();
                        if (_imageLabel.Text != newText)
                        {
                            _imageLabel.Text = newText;
                        }
                    }

                    Refresh(ctl, viewModel);
                }
            });
        }

        protected override View FindViewToChangeVisbilityOf(LayoutControlDefinition ctl)
        {
            return MainView;
        }

        /// <summary>
        /// Ignores both arguments and re-themes from this wrapper's own Control and ViewModel.
        /// </summary>
        public void Refresh(IValueControl c, DynamicFormViewModelShared model)
        {
            var ctl = Control;
            var viewModel = ViewModel;
            ThemeLayoutImageButton(viewModel, ctl);
        }

        /// <summary>
        /// Has an effect only when the definition defines ShrinkFontSize; it switches the glyph
        /// between the shrink size and the normal FontSize, each passed through the vector-font
        /// adjustment.
        /// </summary>
        public void Resize(bool useShrinkSize)
        {
            var ctl = Control;
            if (ctl.ShrinkFontSize.HasValue)
            {
                _imageButton.SetTextSize(ComplexUnitType.Sp, FontProvider.GetAdjustedVectorFontSize(useShrinkSize ? Control.ShrinkFontSize.GetValueOrDefault() : Control.FontSize, ctl.VectorFontStyle ?? VectorFontStyle.Solid));
                _layout.Invalidate();
            }
        }
    }
}
