/*
 * Builds a tappable card for a layout button definition: a vertical LinearLayout with a rounded
 * rectangle background, holding a glyph TextView drawn in a vector font and an optional text
 * label. CreateView builds these views and records the current process id and the creation time.
 * OnClick uses those two values to drop taps that arrive after the form has moved to another
 * process, or within one second of creation after a rotation. It then either runs the supplied
 * callback or queues a navigation event to the view model. ReloadButton swaps in another
 * definition in place, Update keeps the label in step with a property bag value, and ReTheme and
 * SetDrawableTypeAsCurrent recolor the glyph builder kept in _vectorIcon.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Google.Android.Flexbox;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    /// <summary>
    /// Wraps a LayoutImageButtonDefinition as a LinearLayout card with a glyph and an optional
    /// label, and routes taps to a callback or to a navigation event.
    /// </summary>
    public class LayoutTextViewButton : SimpleLayoutWrapper<LayoutImageButtonDefinition, LinearLayout>
    {
        /// <summary>
        /// Where ReloadButton inserts a label that it creates later: Above puts it at index 0,
        /// Below appends it.
        /// </summary>
        private readonly LabelLocation _labelLabelDisplayLocation;
        /// <summary>
        /// When true, Hook leaves the label visible instead of hiding it.
        /// </summary>
        private readonly bool _alwaysDisplayLabel;
        /// <summary>
        /// Optional callback that replaces the default navigation event on tap.
        /// </summary>
        private readonly Action<LayoutTextViewButton> _clickAction;
        /// <summary>
        /// When true and a callback is set, a long press also invokes the callback.
        /// </summary>
        private readonly bool _clickActionAapplyLongPress;

        /// <summary>
        /// Kept from CreateView so that ReloadButton can build a label and a new glyph builder
        /// later, and so that OnClick can reach the hosting activity.
        /// </summary>
        private Context _context;

        private TextView _imageLabel;
        private TextView _imageButton;

        private LinearLayout _layout;

        /// <summary>
        /// Process id and time captured in CreateView, which OnClick compares against to ignore
        /// stale taps.
        /// </summary>
        private string _currentProcess;
        private DateTime _createdTime;

        /// <summary>
        /// Replaced on each GenerageImageDrawable call; ReTheme and SetDrawableTypeAsCurrent
        /// recolor whichever builder was made last.
        /// </summary>
        private GlyphiconDrawableBuilder _vectorIcon;
        private string _buttonName;

        private class CachedViews
        {
            public TextView ImageLabel;
            public StateNotifableImageButton ImageButton;
            public LinearLayout Layout;
            public View Button;
        }

        /// <summary>
        /// Passes a fixed 0 and false to the base constructor; the remaining parameters only tune
        /// the label and the tap behaviour.
        /// </summary>
        public LayoutTextViewButton(LayoutImageButtonDefinition control, GravityFlags parentGravity, LabelLocation labelDisplayLocation = LabelLocation.Above, bool alwaysDispalyLabel = false, Action<LayoutTextViewButton> clickAction = null, bool clickActionAapplyLongPress = false)
            : base(control, parentGravity, 0, false)
        {
            _labelLabelDisplayLocation = labelDisplayLocation;
            _alwaysDisplayLabel = alwaysDispalyLabel;
            _clickAction = clickAction;
            _clickActionAapplyLongPress = clickActionAapplyLongPress;
        }

        /// <summary>
        /// Set by callers; when true, GenerageImageDrawable uses the fixed button color and ReTheme
        /// does nothing.
        /// </summary>
        public bool RadioButton { set; get; }

        protected override LinearLayout CreateView(Context c)
        {
            var ctl = Control;
            var vm = ViewModel;

            _context = c;
            _currentProcess = vm.CurrentProcess?.ProcessId;
            _createdTime = DateTime.Now;

            _buttonName = Control.ControlName;

            // Label source: a non-empty property bag value named by MetadataProperty wins.
            // Otherwise the definition's Label is used, or an empty string when there is no
            // definition. For example, if the bag holds 5 under that property, the label reads
            // "5".
            var meta = (ctl != null) && !string.IsNullOrEmpty(ctl.MetadataProperty)
                ? vm.PropertyBag?[ctl.MetadataProperty]?.ToString()
                : null;


            var label = (meta != null && meta.Length > 0)
                ? meta
                : (ctl == null) ? string.Empty : ctl.Label; 

            var key = ControlIdObject;
            var cache = (key != null && (c as IViewCache)?.Enabled == true)
                ? (c as IViewCache)
                : null;

            if (cache?.Get(key) is CachedViews cv)
            {
                if (cv.ImageButton != null && (cv.ImageLabel == null) != string.IsNullOrEmpty(label))
                {
                    cv = null;
                }
            }

            // Called so that _vectorIcon is built with the current colors before any later
            // recoloring.
            var icon = GenerageImageDrawable(c, ctl, vm);

            // FlexGrow 1 lets the card share spare row space when the parent is a FlexboxLayout;
            // the margins below are raw pixel values.
            var p = new FlexboxLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                FlexGrow = 1
            };

            p.SetMargins(10, 10, 10, 10);
            _layout = new LinearLayout(c)
            {
                LayoutParameters = p,
                Orientation = Orientation.Vertical,
                Tag = ctl?.ControlName
            };
            _layout.SetGravity(GravityFlags.Center);
            var drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            // Background and border are only applied when their color strings are non-empty;
            // Color.ParseColor throws on a malformed string.
            if (!string.IsNullOrEmpty(ctl.BackgroundColor))
            {
                var color = Color.ParseColor(ctl.BackgroundColor);
                drawable.SetColor(color);
            }
            if (!string.IsNullOrEmpty(ctl.BorderColor))
                drawable.SetStroke(ctl.BorderWidth, Color.ParseColor(ctl.BorderColor));
            drawable.SetCornerRadius(10);
            _layout.Background = drawable;

            var p1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            var icon1 = new TextView(c)
            {
                LayoutParameters = p1,
            };
            icon1.TextSize = ctl.FontSize;
            icon1.Gravity = GravityFlags.Center;
            icon1.TextAlignment = TextAlignment.Center;
            icon1.Text = ctl.VectorText;
            _imageButton = icon1;
            icon1.SetTypeface(FontProvider.GetVectorFont(VectorFontStyle.Solid), TypefaceStyle.Normal);
            // Glyph color: the default theme color, unless the first ButtonColorConditions entry
            // whose condition is null or evaluates true against the property bag supplies Item2.
            // For example, given [(false, A), (null, B)], B is chosen.
            var buttonColor = ThemeProvider.NorroViaColor;
            var ec = EvaluationContext.FromBag(vm.PropertyBag);
            if (ctl.ButtonColorConditions != null && ctl.ButtonColorConditions.Any())
            {
                var color = ctl.ButtonColorConditions.FirstOrDefault(ct => ct.Item1 == null || ct.Item1.Evaluate(ec));

                if (color != null)
                {
                    buttonColor = Color.ParseColor(color.Item2);
                }
            }
            icon1.Theme(FontProvider.GetVectorFont(VectorFontStyle.Solid), buttonColor);

            // CreateLabel always returns a TextView, so the label is added here even when its text
            // is empty; TextAbove decides whether it goes before or after the glyph.
            _imageLabel = CreateLabel(c, icon1, label);

            if (_imageLabel != null && ctl.TextAbove)
                _layout.AddView(_imageLabel);

            _layout.AddView(icon1);

            if (_imageLabel != null && !ctl.TextAbove)
                _layout.AddView(_imageLabel);

            // The long press calls the callback just as a click would, but it skips the process
            // and rotation checks that OnClick applies.
            if (_clickAction != null && _clickActionAapplyLongPress)
            {
                EventHandler<View.LongClickEventArgs> onLongClick = (sender, args) =>
                {
                    RunEventHandlerSafely(new Action(() =>
                    {
                        _clickAction.Invoke(this);
                    }));

                    AndroidControlHelpers.LogButtonPress(ctl?.ControlName);
                };

                icon1.LongClick += onLongClick;

                // Each handler is paired with a cleanup that unsubscribes it, so that the view
                // does not keep this wrapper alive after teardown.
                AddCleanup(() => icon1.LongClick -= onLongClick);
            }

            icon1.Click += OnClick;

            AddCleanup(() => icon1.Click -= OnClick);

            // Pushes the current bag value through Update so that the label matches it as soon as
            // the view is built.
            if (ctl?.MetadataProperty != null)
                Update(new PropertyBagChangedEventArgs(ctl.ControlName, ctl.MetadataProperty, vm?.PropertyBag?[ctl.MetadataProperty]), null);

            return _layout;
        }

        private void OnClick(object sender, EventArgs args)
        {
            var activity = _context as MainActivity;

            AndroidControlHelpers.LogButtonPress(_buttonName);

            // Right after a rotation, taps within one second of this view's creation are ignored;
            // for example, a view created at 10:00:00.200 drops taps until 10:00:01.200.
            if (activity != null && activity.JustRotated && DateTime.Now < _createdTime.Add(new TimeSpan(0, 0, 0, 1)))
            {
                return;
            }

            // The process id captured at creation must still match; otherwise the tap belongs to a
            // screen the flow has already left.
            if (_currentProcess != ViewModel?.CurrentProcess?.ProcessId)
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Debug, $"ignoring button click. current process {_currentProcess} is already moved on to {ViewModel?.CurrentProcess?.ProcessId}");
                return; // we already navigated somewhere else
            }

            activity?.ClearFocusOnControls();

            if (_clickAction != null)
            {
                RunEventHandlerSafely(new Action(() =>
                {
                    _clickAction.Invoke(this);
                }));
            }
            else
            {
                // With no callback, the tap becomes a Navigation action that carries the control
                // name and ActionData. It is processed off the UI thread and reads Control and
                // ViewModel when it runs, so a ReloadButton that happens first changes what is
                // sent.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    var ctl = Control;
                    var vm = ViewModel;

                    if (vm != null && ctl != null)
                        vm.ProcessEvent(new DynamicFormAction
                        {
                            ActionSource = ActionSource.Button,
                            ActionType = ActionType.Navigation,
                            Identifier = ctl.ControlName,
                            Data = ctl.ActionData
                        });
                });
            }
        }

        /// <summary>
        /// Builds a full-width, centered label with a font size adjusted from 18. The small
        /// negative top margin pulls it toward the glyph.
        /// </summary>
        private TextView CreateLabel(Context c, TextView imageButton, string butonLabel)
        {
            var ctl = Control;
            var vm = ViewModel;

            var p = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                TopMargin = c.ConvertToPixels(-2),
                MarginStart = c.ConvertToPixels(2),
                MarginEnd = c.ConvertToPixels(2)
            };

            var lbl = new TextView(c)
            {
                LayoutParameters = p,
                Gravity = GravityFlags.CenterHorizontal,
                Text = butonLabel,
                TextSize = FontProvider.GetAdjustedFontSize(18)
            };

            var padding = c.ConvertToPixels(2);
            lbl.SetPadding(lbl.PaddingLeft, padding, lbl.PaddingRight, lbl.PaddingBottom);

            // Same first-match color rule as the glyph, so that label and glyph share one color.
            var buttonColor = ThemeProvider.NorroViaColor;
            var ec = EvaluationContext.FromBag(vm.PropertyBag);
            if (ctl.ButtonColorConditions != null && ctl.ButtonColorConditions.Any())
            {
                var color = ctl.ButtonColorConditions.FirstOrDefault(ct => ct.Item1 == null || ct.Item1.Evaluate(ec));

                if (color != null)
                {
                    buttonColor = Color.ParseColor(color.Item2);
                }
            }
            lbl.Theme(FontProvider.MediumTypeface, buttonColor);

            return lbl;
        }

        /// <summary>
        /// Switches the card to another definition without rebuilding the view. A null definition
        /// clears the glyph and hides the label. The same control name is a no-op unless force is
        /// true.
        /// </summary>
        public void ReloadButton(LayoutImageButtonDefinition btn, bool force = false)
        {
            var vm = ViewModel;

            if (btn == null)
            {
                _imageButton.Text = string.Empty;

                if (_imageLabel != null)
                {
                    _imageLabel.Visibility = ViewStates.Gone;
                }
                
                return;
            }

            if ((Control.ControlName == btn.ControlName) && !force)
            {
                // no work to do
                return;
            }

            // Same label rule as CreateView: a non-empty bag value, otherwise the definition's
            // Label.
            var label = (!string.IsNullOrEmpty(btn.MetadataProperty))
                ? vm.PropertyBag[btn.MetadataProperty]?.ToString()
                : null;
            if (label == null || label.Length == 0)
                label = btn.Label;

            // The base definition is updated before the tag and text, so that Control reflects the
            // new definition from here on.
            UpdateBaseControlDefinition(btn);

            _layout.Tag = btn.ControlName;

            if (_imageLabel != null)
            {
                _imageLabel.Text = label;
                _imageLabel.Visibility = ViewStates.Visible;
            }
            else
            {
                // A label is created only for non-empty text; its position follows the
                // constructor's label location.
                if (!string.IsNullOrEmpty(label))
                {
                    _imageLabel = CreateLabel(_context, _imageButton, label);

                    if (_labelLabelDisplayLocation == LabelLocation.Above)
                    {
                        _layout.AddView(_imageLabel, 0);
                    }
                    else
                    {
                        _layout.AddView(_imageLabel);
                    }
                }
            }

            // Rebuilds _vectorIcon with the new definition's color conditions.
            GenerageImageDrawable(_context, btn, vm);

            _imageButton.Text = btn.VectorText;
        }
        
        /// <summary>
        /// Uses Invisible rather than Gone, so the hidden label still takes up space and the card's
        /// size does not change.
        /// </summary>
        public override void Hook()
        {
            if ((_imageLabel != null) && !_alwaysDisplayLabel)
            {
                _imageLabel.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Copies a non-null property value's text into the label, writing only when the text
        /// differs. Null values and cards without a label are left unchanged. The viewModel
        /// argument is not read.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(new Action(() =>
                {
                    if (Control != null)
                    {
                        if (_imageLabel != null)
                        {
                            if (e.PropertyValue != null)
                            {
                                var text = e.PropertyValue.ToString();

                                if (_imageLabel.Text != text)
                                    _imageLabel.Text = text;
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// Visibility rules for this control act on the whole card.
        /// </summary>
        protected override View FindViewToChangeVisbilityOf(LayoutControlDefinition ctl)
        {
            return MainView;
        }

        public enum LabelLocation
        {
            Above,
            Below
        }

        /// <summary>
        /// Colors the inner glyph drawable for the given state; nothing happens before a builder
        /// exists or for states not listed.
        /// </summary>
        public void SetDrawableTypeAsCurrent(Resources r, ThemeProvider.ButtonState buttonState)
        {
            var ctl = Control;

            if (_vectorIcon != null)
            {
                switch (buttonState)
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
        }

        /// <summary>
        /// Resets the builder before applying new normal and pressed colors and the label color.
        /// Radio buttons keep their colors.
        /// </summary>
        public void ReTheme(Color normal, Color pressed, Color lblColor)
        {
            var ctl = Control;

            if (!RadioButton)
            {
                _vectorIcon?.Reset();
                _vectorIcon?.WithColors(normal, pressed);
                _imageLabel?.SetTextColor(lblColor);
            }
        }

        /// <summary>
        /// Creates a fresh builder each call. Radio buttons get the fixed button color. Otherwise
        /// the first matching condition supplies normal (Item2) and pressed (Item3) colors, and the
        /// theme default pair is used when there are no conditions. When conditions exist but none
        /// matches, no colors are set.
        /// </summary>
        private Drawable GenerageImageDrawable(Context c, LayoutImageButtonDefinition ctl, DynamicFormViewModelShared vm)
        {
            _vectorIcon = new GlyphiconDrawableBuilder(c, VectorFontStyle.Solid, !RadioButton);

            if (RadioButton)
            {
                var d = _vectorIcon.Button(ctl.VectorText).Build();

                _vectorIcon.Inner.SetColor(ThemeProvider.ButtonColor);

                return d;
            }

            var ec = EvaluationContext.FromBag(vm.PropertyBag);
            if (ctl.ButtonColorConditions != null && ctl.ButtonColorConditions.Any())
            {
                var color = ctl.ButtonColorConditions.FirstOrDefault(ct => ct.Item1 == null || ct.Item1.Evaluate(ec));

                if (color != null)
                {
                    _vectorIcon.WithColors(Color.ParseColor(color.Item2), Color.ParseColor(color.Item3));
                }
            }
            else
            {
                _vectorIcon.WithColors(ThemeProvider.NorroViaColor, Color.ParseColor("#236192"));
            }

            return _vectorIcon.Button(ctl.VectorText).Build();
        }
    }
}
