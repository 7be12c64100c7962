/*
 * Builds a full-width horizontal strip of buttons from a button-strip control's inner definitions,
 * and restyles each button when its conditions change. CreateView keeps only plain and conditional
 * button definitions. It wraps each one in a PelsaroButton, registers it in Controls under the
 * definition's id, and gives every child an equal share of the width. In radio mode, a shared
 * click handler from GetClickOverride keeps one button pressed, tracks it in _currentSelected, and
 * writes that button's name to the metadata property. Refresh finds buttons by the same id, so it
 * can only restyle buttons that CreateView registered.
 */
namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    using global::Android.Content;
    using global::Android.Widget;
    using Framework;
    using Smartphone.App.Android.Framework.Theming;
    using Smartphone.App.Android.Framework.Util;
    using Smartphone.Core.Business.Configuration;
    using Smartphone.Core.Business.Configuration.Controls;
    using Smartphone.Core.Business.DynamicForms;
    using System;
    using System.Linq;
    using UI.Widget;

    public class PelsaroButtonStrip : HostControlWrapper<DynamicButtonStripControl, LinearLayout>, IRefreshControlHost
    {
        /// <summary>
        /// In radio mode this is the button currently drawn as pressed. CreateView sets it for the
        /// initially selected button and the radio click handler replaces it; it stays null until a
        /// button name matches.
        /// </summary>
        private PelsaroButton _currentSelected = null;

        public PanelLocation PanelLocation { get; set; }

        public global::Android.Views.View ButtonStripView => MainView;

        public PelsaroButtonStrip(DynamicButtonStripControl controlHost) : base(controlHost,
            global::Android.Views.ViewStates.Gone, global::Android.Views.ViewStates.Invisible)
        {
        }

        protected override LinearLayout CreateView(Context context)
        {
            var tControl = Control;
            var vm = ViewModel;
            // Any inner control that is not a plain or conditional button is dropped, so positions
            // in this array do not line up with positions in InnerControls.
            var controlsArray = tControl.InnerControls
                .Where(t => t is DynamicButtonControl || t is DynamicConditionalButton).ToArray();

            LinearLayout retVal = null;
            PanelLocation = tControl.PanelLocation;
            retVal = new ButtonLinearLayout(context)
            {
                LayoutParameters =
                    new LinearLayout.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                        global::Android.Views.ViewGroup.LayoutParams.WrapContent),
                Tag = tControl.ControlName,
                PanelLocation = tControl.PanelLocation
            };

            var clickOverride = GetClickOverride(context);
            var spaceMargin = context.ConvertToPixels(10f);
            // Stays empty outside radio mode, so the check at the end of the loop never matches
            // and no button starts pressed. A stored value that is not a string also becomes null
            // through the `as` cast and is treated the same way.
            var radioButtonId = "";
            if (tControl.RadioButtonMode)
            {
                radioButtonId = vm.PropertyBag[tControl.MetadataProperty] as string;
            }

            // The context is built once from the property bag and used for every conditional
            // button in the loop.
            var ec = Core.Business.DynamicForms.EvaluationContext.FromBag(vm.PropertyBag);
            for (var index = 0; index < controlsArray.Length; index++)
            {
                PelsaroButton newButton;
                if (controlsArray[index] is DynamicConditionalButton dynamicConditionalButton)
                {
                    // The first option whose condition is null or evaluates true wins. If no
                    // option matches, a bare DynamicButtonControl carrying only the conditional
                    // button's name is used, so the slot still gets a button.
                    var control = dynamicConditionalButton.ButtonOptions.FirstOrDefault(bo => bo.Item1 == null || bo.Item1.Evaluate(ec))?.Item2 ?? new DynamicButtonControl() { ControlName = dynamicConditionalButton.ControlName };
                    newButton = new PelsaroButton(control, tControl.TextBelow ? PelsaroButton.LabelLocation.Below : PelsaroButton.LabelLocation.Right, tControl.AlwaysShowText, clickOverride, tControl.RadioButtonMode, dynamicConditionalButton)
                    {
                        RadioButton = tControl.RadioButtonMode
                    };
                }
                else
                {
                    newButton = new PelsaroButton(controlsArray[index] as DynamicButtonControl, tControl.TextBelow ? PelsaroButton.LabelLocation.Below : PelsaroButton.LabelLocation.Right, tControl.AlwaysShowText, clickOverride, tControl.RadioButtonMode)
                    {
                        RadioButton = tControl.RadioButtonMode
                    };
                }

                // The key is the id of the definition from InnerControls, which for a conditional
                // button is the wrapper rather than the chosen option. Refresh looks buttons up by
                // this same id.
                Controls.Add((controlsArray[index] as DynamicControl).GetId(), newButton);

                var innerView = newButton.Create(context);
                if (tControl.RadioButtonMode)
                {
                    // For a conditional button this cast yields null, so only plain buttons with
                    // an image name get the Enabled drawable here.
                    var dynButton = controlsArray[index] as DynamicButtonControl;
                    if (dynButton != null && !string.IsNullOrEmpty(dynButton.ImageName))
                    {
                        newButton.SetDrawableTypeAsCurrent(context.Resources, ThemeProvider.ButtonState.Enabled);
                    }
                }

                if (innerView is not null)
                {
                    innerView.ContentDescription = newButton.ControlName;
                    // A width of 0 with weight 1 splits the strip evenly; with four children, each
                    // takes a quarter of the width.
                    innerView.LayoutParameters = new LinearLayout.LayoutParams(0,
                        global::Android.Views.ViewGroup.LayoutParams.WrapContent, 1f);
                    retVal.AddView(innerView);
                }
                else
                {
                    // When Create returns no view, a Space with the same weight and 10 dp side
                    // margins still takes a share of the width. The remaining buttons therefore
                    // keep their positions.
                    var spaceTalk = new Space(context)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(0, global::Android.Views.ViewGroup.LayoutParams.MatchParent, 1f)
                        {
                            LeftMargin = spaceMargin,
                            RightMargin = spaceMargin
                        }
                    };
                    retVal.AddView(spaceTalk);
                }

                // Only a button whose name equals the stored radio value is marked pressed. If
                // several names match, each is drawn pressed, but only the last one is kept in
                // _currentSelected.
                if (string.IsNullOrEmpty(radioButtonId) || newButton.ControlName != radioButtonId)
                    continue;

                _currentSelected = newButton;
                _currentSelected.SetDrawableTypeAsCurrent(context.Resources, ThemeProvider.ButtonState.Pressed);
            }

            return retVal;
        }

        /// <summary>
        /// Outside radio mode this returns null, which is passed to every PelsaroButton. In radio
        /// mode it returns a handler that captures the context used for drawable resources.
        /// </summary>
        private Action<PelsaroButton> GetClickOverride(Context context)
        {
            Action<PelsaroButton> retVal = null;
            if (Control.RadioButtonMode)
            {
                retVal = button =>
                {
                    var tControl = Control;
                    // Resetting the previous button to Enabled before pressing the new one keeps
                    // only a single button drawn as pressed. Clicking the already selected button
                    // resets it and then presses it again.
                    if (_currentSelected != null)
                    {
                        _currentSelected.SetDrawableTypeAsCurrent(context.Resources, ThemeProvider.ButtonState.Enabled);
                    }

                    _currentSelected = button;
                    _currentSelected.SetDrawableTypeAsCurrent(context.Resources, ThemeProvider.ButtonState.Pressed);
                    // Without a metadata property the selection is only visual. Otherwise the
                    // button name is stored with a RefreshFormUpdate.
                    if (!string.IsNullOrEmpty(tControl.MetadataProperty))
                    {
                        ViewModel.PropertyBag.UpdateBag(tControl.MetadataProperty, button.ControlName,
                            PropertyBag.PropertyBagUpdateType.RefreshFormUpdate);
                    }
                };
            }

            return retVal;
        }

        public void Refresh(IValueControl c, DynamicFormViewModelShared model)
        {
            // If the id was never registered, or maps to something other than a PelsaroButton, the
            // method returns without doing anything.
            Controls.TryGetValue((c as DynamicControl).GetId(), out var wrapper);
            var button = wrapper as PelsaroButton;
            if (button is null)
                return;

            var ec = Core.Business.DynamicForms.EvaluationContext.FromBag(model.PropertyBag);
            DynamicButtonControl buttonControl = null;
            if (c is DynamicConditionalButton dynamicConditionalButton)
            {
                // Uses the same first-matching-option rule as CreateView, but without the
                // fallback. If nothing matches, the button is reloaded with null and styling stops
                // at the null check below.
                buttonControl = dynamicConditionalButton.ButtonOptions.FirstOrDefault(bo => bo.Item1 == null || bo.Item1.Evaluate(ec))?.Item2;
                button.ReloadButton(buttonControl, false);
            }
            else
            {
                buttonControl = c as DynamicButtonControl;
            }

            if (buttonControl is null)
                return;

            // Foreground colour and font weight each come from the first entry whose condition is
            // null or true; either list may be null.
            var foreColor = buttonControl.ForeColorConditions?.FirstOrDefault(r => r.Item1 == null || r.Item1.Evaluate(ec));
            var fontWeight = buttonControl.FontWeightConditions?.FirstOrDefault(r => r.Item1 == null || r.Item1.Evaluate(ec));
            global::Android.Graphics.Typeface weight = null;
            if (fontWeight != null)
            {
                weight = FontProvider.GetFontWeight(fontWeight.Item2);
            }
            // With a matched colour the label uses the matched weight, which may be null.
            // Otherwise the weight falls back to the medium typeface and the colour to the theme
            // button colour.
            if (button.ImageLabel != null)
            {
                if (foreColor != null)
                {
                    button.ImageLabel.Theme(weight, global::Android.Graphics.Color.ParseColor(foreColor.Item2));
                }
                else
                {
                    button.ImageLabel.Theme(weight ?? FontProvider.MediumTypeface, ThemeProvider.ButtonColor);
                }
            }

            // Button colours change only when colour conditions exist. The matched entry supplies
            // the base colour (Item2) and the pressed colour (Item3), and the foreground defaults
            // to the base colour. When no entry matches, the theme defaults are restored; when the
            // list is null or empty, the colours are left as they are.
            if (buttonControl.ButtonColorConditions != null && buttonControl.ButtonColorConditions.Any())
            {
                var theAnswer = buttonControl.ButtonColorConditions.FirstOrDefault(ct => ct.Item1 == null || ct.Item1.Evaluate(ec));

                if (theAnswer is not null)
                {
                    var baseColor = global::Android.Graphics.Color.ParseColor(theAnswer.Item2);
                    button.ReTheme(baseColor,
                        global::Android.Graphics.Color.ParseColor(theAnswer.Item3),
                        foreColor != null ?
                            global::Android.Graphics.Color.ParseColor(foreColor.Item2) : baseColor);
                    return;
                }

                button.ReTheme(ThemeProvider.ButtonColor,
                    ThemeProvider.ButtonPressedColor, ThemeProvider.ButtonColor);
                return;
            }
        }
    }
}
