/*
 * Holds the app's theme as process-wide static colors and turns image names into state-dependent
 * drawables. SetColors supplies a base palette: the name "light" selects one fixed set and any
 * other name selects the dark set. SetOverrides then replaces individual colors from parsed color
 * strings and fills gaps from related entries. Every color and the current theme name are static,
 * so all ThemeProvider instances and static callers share one state. Icon lookup appends a postfix
 * chosen from the button state and the current theme, then resolves the name to a generated
 * Resource.Drawable field by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.IO;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Color = Android.Graphics.Color;
using StateListDrawable = Android.Graphics.Drawables.StateListDrawable;
using AndroidJavaIO = Android.Content.Res.Resources;

namespace Smartphone.App.Android.Framework.Theming
{
    public class ThemeProvider : IThemeProvider
    {
        /// <summary>
        /// Selects the file-name postfix that GetIconPostfixForState adds when looking up an icon
        /// variant.
        /// </summary>
        public enum ButtonState
        {
            Disabled,
            Enabled,
            Pressed
        }

        private const string DarkTheme = "dark";
        private const string LightTheme = "light";

        private const string DefaultTheme = LightTheme;

        /// <summary>
        /// Shared by all instances through CurrentTheme and read by GetIconPostfixForState; it
        /// starts as light, so the static constructor and icon lookups have a theme before SetTheme
        /// is ever called.
        /// </summary>
        private static string _currentTheme = LightTheme;

        /// <summary>
        /// Colors with a private setter change only through SetColors or SetOverride; the ones with
        /// a public setter further down can also be assigned directly by other code.
        /// </summary>
        public static Color Foreground { get; private set; }
        public static Color Highlight { get; private set; }
        public static Color Background { get; private set; }
        public static Color Disabled { get; private set; }
        public static Color SeperatorColor { get; private set; }
        public static Color ErrorHighlight { get; private set; }
        public static Color ButtonColor { get; private set; }
        public static Color FormHeaderColor { get; private set; }
        public static Color HintTextColor { get; private set; }
        public static Color ButtonPressedColor { get; private set; }
        public static Color NotificationToastBackgroundColor { get; private set; }
        public static Color NotificationToastHighlightColor { get; private set; }
        public static Color NotificationToastTextColor { get; private set; }
        public static Color MessageBoxTextColor { get; set; }
        public static Color HeaderBarBackgroundColor { get; set; }
        public static Color ValidationIndicatorColor { get; set; }
        public static Color NorroViaColor { get; set; }
        public static Color SwitchYesColor { get; set; }
        public static Color SwitchNoColor { get; set; }
        public static Color HeaderMenuIconColor { get; set; }
        /// <summary>
        /// From here down, neither SetLightColors nor SetDarkColors assigns these colors, except
        /// DateTimePickerColor, which only the dark set assigns. They therefore keep whatever they
        /// last held across SetTheme and ClearTheme calls.
        /// </summary>
        public static Color TextUnderlineColor { get; set; }
        public static Color MenuButtonTextColor { get; set; }
        public static Color MenuDrawerColor { get; set; }
        public static Color SelectedMenuBackgroundColor { get; set; }
        public static Color SelectedMenuTextColor { get; set; }
        public static Color DateTimePickerColor { get; set; }
        public static Color SwitchSelectedBackgroundColor { get; set; }
        public static Color SwitchSelectedTextColor { get; set; }
        public static Color ListItemDrugDropColor { get; set; }
        public static Color TextFieldIconColor { get; set; }

        /// <summary>
        /// Fixed palette, assigned once in the static constructor; each String property holds the
        /// same color as a hex string, e.g. 65, 127, 144 is #417F90.
        /// </summary>
        public static Color WedgeWood500 { get; }
        public static Color WedgeWood600 { get; }
        public static Color WedgeWood700 { get; }
        public static Color WedgeWood800 { get; }
        public static Color WedgeWood040 { get; }
        public static Color Grey700 { get; }
        public static string WedgeWood500String { get; }
        public static string WedgeWood600String { get; }
        public static string WedgeWood700String { get; }
        public static string WedgeWood800String { get; }
        public static string WedgeWood040String { get; }
        public static string Grey700String { get; }

        /// <summary>
        /// SetColors runs before the palette is assigned; that order works because SetColors reads
        /// none of the palette properties.
        /// </summary>
        static ThemeProvider()
        {
            //set default theme
            SetColors(_currentTheme);

            WedgeWood500 = new Color(65, 127, 144, 255);
            WedgeWood500String = "#417F90";
            WedgeWood600 = new Color(44, 105, 122, 255);
            WedgeWood600String = "#2C697A";
            WedgeWood700 = new Color(24, 83, 99, 255);
            WedgeWood700String = "#185363";
            WedgeWood800 = new Color(18, 62, 74, 255);
            WedgeWood800String = "#123E4A";
            WedgeWood040 = new Color(243, 247, 249, 255);
            WedgeWood040String = "#F3F7F9";
            Grey700 = new Color(74, 78, 80, 255);
            Grey700String = "#4A4E50";
        }

        /// <summary>
        /// Set through SetFont, which also passes the font on to FontProvider.
        /// </summary>
        public MobileFont MobileFont { get; private set; }

        public bool DisplayHintText { get; set; }
        public bool SuppressAutoComplete { get; set; }
        public bool AutoAdjustFontSize { get; set; }
        /// <summary>
        /// Instance view of the shared static theme name, so setting it through one provider
        /// changes it for every instance and for icon lookup.
        /// </summary>
        public string CurrentTheme
        {
            get { return _currentTheme; }
            private set { _currentTheme = value;}
        }
        
        /// <summary>
        /// Null or empty input falls back to the light theme; the name is stored and then used to
        /// reload the base colors, replacing any earlier overrides of those colors.
        /// </summary>
        public void SetTheme(string theme)
        {
            if (string.IsNullOrEmpty(theme))
            {
                theme = DefaultTheme;
            }

            // Lowercasing makes "Dark" and "DARK" both become "dark"; SetColors compares exactly
            // against "light", so any other string, e.g. "blue", loads the dark colors.
            theme = theme.ToLower();

            CurrentTheme = theme;
            
            SetColors(theme);
        }

        public void ClearOverrides()
        {
            
        }

        /// <summary>
        /// Restores the light base colors and the system font; colors that SetColors does not
        /// assign keep any earlier override.
        /// </summary>
        public void ClearTheme()
        {
            CurrentTheme = DefaultTheme;
            SetColors(DefaultTheme);
            SetFont(MobileFont.System);
        }

        /// <summary>
        /// Applies every override in list order, then derives colors that are still unset from the
        /// NeutralDark (Foreground) and Border (Highlight) entries. When the list repeats a type,
        /// the later entry wins in the first pass because each SetOverride simply reassigns the
        /// color. Each string goes through Color.ParseColor, so one unparseable value throws and
        /// stops the remaining overrides; a null list throws at the foreach.
        /// </summary>
        public void SetOverrides(List<Tuple<ThemeColorType, string>> overrides)
        {
            foreach (var ovr in overrides)
            {
                SetOverride(ovr.Item1, ovr.Item2);
            }

            // Null means the type was absent from the list, which is what triggers a fallback
            // below; Tuple is a reference type, so FirstOrDefault yields null when nothing
            // matches.
            var buttonTextColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.NeutralLight);
            var newTextColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.NeutralDark);
            var pressedIconColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.IconPressed);
            var highlightColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.Border);
            var formHeaderColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.Accent1);
            var messageBoxTextColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.MessageBoxTitleText);
            var switchBackgroundColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.SwitchButtonSelectedBackground);
            var switchTextColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.SwitchButtonSelectedText);
            var underlineColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.TextBoxBackgroundFocused);
            var textFieldIconColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.TextBoxIconColor);
            var collapsibleTextColor = overrides.FirstOrDefault(t => t.Item1 == ThemeColorType.CollapsibleText);

            // Worked example: a list holding only NeutralDark "#112233" sets Foreground in the
            // loop. The fallbacks then copy that value to ButtonColor, FormHeaderColor,
            // MessageBoxTextColor, SwitchSelectedTextColor, TextUnderlineColor, TextFieldIconColor
            // and MenuButtonTextColor.
            if (buttonTextColor == null && newTextColor != null)
                SetOverride(ThemeColorType.NeutralLight, newTextColor.Item2);

            // Border (Highlight) feeds the pressed-icon and selected-switch-background fallbacks.
            if (pressedIconColor == null && highlightColor != null) 
                SetOverride(ThemeColorType.IconPressed, highlightColor.Item2);

            if (formHeaderColor == null && newTextColor != null)
                SetOverride(ThemeColorType.Accent1, newTextColor.Item2);

            if (messageBoxTextColor == null && newTextColor != null)
            {
                SetOverride(ThemeColorType.MessageBoxTitleText, newTextColor.Item2);
                // DateTimePicker falls into the SetOverride cases that assign nothing, so this
                // call leaves DateTimePickerColor as it was.
                SetOverride(ThemeColorType.DateTimePicker, newTextColor.Item2);
            }

            if (switchBackgroundColor == null && highlightColor != null)
                SetOverride(ThemeColorType.SwitchButtonSelectedBackground, highlightColor.Item2);

            if (switchTextColor == null && newTextColor != null)
                SetOverride(ThemeColorType.SwitchButtonSelectedText, newTextColor.Item2);

            // The underline prefers NeutralDark; only when that entry is absent too does it take
            // an explicit NeutralLight entry.
            if (underlineColor == null && newTextColor != null)
                SetOverride(ThemeColorType.TextBoxBackgroundFocused, newTextColor.Item2);
            else if (underlineColor == null && buttonTextColor != null)
                SetOverride(ThemeColorType.TextBoxBackgroundFocused, buttonTextColor.Item2);

            if (textFieldIconColor == null && newTextColor != null)
                SetOverride(ThemeColorType.TextBoxIconColor, newTextColor.Item2);

            if (collapsibleTextColor == null && newTextColor != null)
                SetOverride(ThemeColorType.CollapsibleText, newTextColor.Item2);
        }

        /// <summary>
        /// Stores the font, hands it to FontProvider and then calls FontProvider.Initialize, in
        /// that order.
        /// </summary>
        public void SetFont(MobileFont font)
        {
            MobileFont = font;

            FontProvider.Font = font;
            
            FontProvider.Initialize();
        }

        /// <summary>
        /// Parses the string and assigns it to the single static color mapped to the type. A type
        /// with no case, or one in the final group, is still parsed, so a bad string throws, but it
        /// changes nothing.
        /// </summary>
        private void SetOverride(ThemeColorType type, string colorString)
        {
            var color = Color.ParseColor(colorString);

            switch (type)
            {
                case ThemeColorType.Border:
                    Highlight = color;
                    break;
                case ThemeColorType.NeutralDark:
                    Foreground = color;
                    break;
                // Both separator types write the same color, so whichever comes later in the
                // override list wins.
                case ThemeColorType.Border1:
                case ThemeColorType.Border2:
                    SeperatorColor = color;
                    break;
                case ThemeColorType.Background2:
                    Background = color;
                    break;
                case ThemeColorType.Background3:
                    Disabled = color;
                    break;
                case ThemeColorType.Error:
                    ErrorHighlight = color;
                    break;
                case ThemeColorType.NeutralLight:
                    ButtonColor = color;
                    break;
                case ThemeColorType.TipsText:
                    HintTextColor = color;
                    break;
                case ThemeColorType.Accent1:
                    FormHeaderColor = color;
                    break;
                case ThemeColorType.IconPressed:
                    ButtonPressedColor = color;
                    break;
                case ThemeColorType.ProctorToastBackground:
                    NotificationToastBackgroundColor = color;
                    break;
                case ThemeColorType.ProctorToastText:
                    NotificationToastHighlightColor = color;
                    break;
                case ThemeColorType.ProctorToastTitleText:
                    NotificationToastTextColor = color;
                    break;
                case ThemeColorType.MessageBoxTitleText:
                    MessageBoxTextColor = color;
                    break;
                case ThemeColorType.SwitchButtonNoText:
                    SwitchYesColor = color;
                    break;
                case ThemeColorType.SwitchButtonYesText:
                    SwitchNoColor = color;
                    break;
                case ThemeColorType.CollapsibleIcon:
                    HeaderMenuIconColor = color;
                    break;
                case ThemeColorType.TextBoxBackgroundFocused:
                    TextUnderlineColor = color;
                    break;
                case ThemeColorType.TextBoxIconColor:
                    TextFieldIconColor = color;
                    break;
                case ThemeColorType.CollapsibleText:
                    MenuButtonTextColor = color;
                    break;
                case ThemeColorType.CollapsibleBackground:
                    MenuDrawerColor = color;
                    break;
                case ThemeColorType.FocusText:
                    SelectedMenuBackgroundColor = color;
                    break;
                case ThemeColorType.TypedText:
                    SelectedMenuTextColor = color;
                    break;
                case ThemeColorType.HorizontalLine:
                    HeaderBarBackgroundColor = color;
                    break;
                case ThemeColorType.SwitchButtonSelectedBackground:
                    SwitchSelectedBackgroundColor = color;
                    break;
                case ThemeColorType.SwitchButtonSelectedText:
                    SwitchSelectedTextColor = color;
                    break;
                case ThemeColorType.Accessibility:
                    ListItemDrugDropColor = color;
                    break;
                // note: themed separately
                case ThemeColorType.DateTimePicker:
                case ThemeColorType.CalculationText:
                case ThemeColorType.HeaderText:
                case ThemeColorType.LeftHeaderImageFilter:
                case ThemeColorType.RightHeaderImageFilter:
                    break;
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison; SetTheme lowercases its input first, and the static
        /// constructor passes the light constant itself.
        /// </summary>
        private static void SetColors(string theme)
        {
            if (theme == LightTheme)
            {
                SetLightColors();
            }
            else
            {
                SetDarkColors();
            }
        }

        /// <summary>
        /// SwitchYesColor copies Highlight's value at this point, so a later Border override
        /// changes Highlight but not SwitchYesColor. Unlike the dark set, this method assigns
        /// SwitchYesColor, SwitchNoColor and HeaderMenuIconColor but not DateTimePickerColor.
        /// </summary>
        private static void SetLightColors()
        {
            Foreground = new Color(9, 100, 158, 255);
            Highlight = new Color(254, 127, 23, 255);
            ErrorHighlight = new Color(254, 127, 23, 255);
            Background = Color.White;
            Disabled = Color.Gray;
            SeperatorColor = new Color(227, 230, 232, 255);
            ButtonColor = new Color(9, 100, 158, 255);
            FormHeaderColor = new Color(9, 100, 158, 255);
            HintTextColor = Color.LightGray;
            ButtonPressedColor = new Color(254, 127, 23, 255);
            NotificationToastHighlightColor = new Color(0, 156, 222, 255);
            NotificationToastBackgroundColor = new Color(224, 243, 251, 255);
            NotificationToastTextColor = new Color(54, 54, 54, 255);
            MessageBoxTextColor = new Color(110, 120, 125, 255);
            HeaderBarBackgroundColor = new Color(237, 239, 239, 255);
            ValidationIndicatorColor = new Color(208, 1, 27, 255);
            
            //default themable colors
            SwitchYesColor = Highlight;
            SwitchNoColor = Color.DarkGray;
            HeaderMenuIconColor = Color.Gray;
            NorroViaColor = new Color(24, 83, 99, 255);
        }

        /// <summary>
        /// Leaves SwitchYesColor, SwitchNoColor and HeaderMenuIconColor unassigned, so after a
        /// switch from light they keep the light values; only this set assigns DateTimePickerColor.
        /// </summary>
        private static void SetDarkColors()
        {
            Foreground = Color.White;
            Highlight = new Color(254, 127, 23, 255);
            ErrorHighlight = new Color(254, 127, 23, 255);
            Background = new Color(0, 57, 102, 255);
            Disabled = Color.Gray;
            SeperatorColor = new Color(0, 57, 102, 255);
            ButtonColor = Color.White;
            FormHeaderColor = Color.White;
            HintTextColor = Color.LightGray;
            ButtonPressedColor = new Color(254, 127, 23, 255);
            NotificationToastHighlightColor = new Color(0, 156, 222, 255);
            NotificationToastBackgroundColor = new Color(224, 243, 251, 255);
            NotificationToastTextColor = new Color(54, 54, 54, 255);
            MessageBoxTextColor = new Color(0, 57, 102, 255);
            HeaderBarBackgroundColor = new Color(237, 239, 239, 255);
            ValidationIndicatorColor = new Color(208, 1, 27, 255);

            //default themable colors
            NorroViaColor = new Color(24, 83, 99, 255);
            DateTimePickerColor = new Color(239, 237, 241, 255);
        }

        /// <summary>
        /// Looks up the pressed, enabled and disabled variants of one image name and combines
        /// whichever were found.
        /// </summary>
        public static StateListDrawable GenerateDrawable(string name, AndroidJavaIO applicationResourcePackage)
        {
            var pressed = GetDrawableByName(applicationResourcePackage, name, ButtonState.Pressed);
            var enabled = GetDrawableByName(applicationResourcePackage, name);
            var disabled = GetDrawableByName(applicationResourcePackage, name, ButtonState.Disabled);

            return GenerateDrawable(pressed, enabled, disabled);
        }

        /// <summary>
        /// StateListDrawable uses the first added entry whose states match the view, so pressed is
        /// added before enabled to win when both apply. Null drawables are skipped; if all three
        /// are null, the result has no states.
        /// </summary>
        public static StateListDrawable GenerateDrawable(Drawable pressed, Drawable enabled, Drawable disabled)
        {
            var stateListDrawable = new StateListDrawable();

            if (pressed != null)
            {
                stateListDrawable.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, pressed);
            }

            if (enabled != null)
            {
                stateListDrawable.AddState(new[] { global::Android.Resource.Attribute.StateEnabled }, enabled);
            }

            if (disabled != null)
            {
                // An empty state set matches every state, so this entry is the catch-all and must
                // stay last. It covers disabled views because they match neither entry above.
                stateListDrawable.AddState(new int[] { }, disabled);
            }

            return stateListDrawable;
        }

        /// <summary>
        /// Tries the state-specific name first, then the plain name, e.g. "send.png" with Pressed
        /// tries "send_h.png" and then "send.png". GetResourceByName drops the extension again, the
        /// postfix depends on the current theme, and the result is null when neither name exists.
        /// </summary>
        public static Drawable GetDrawableByName(AndroidJavaIO applicationResourcePackage, string fileName, ButtonState state = ButtonState.Enabled)
        {
            var nameNoExtension = System.IO.Path.GetFileNameWithoutExtension(fileName);
            var extension = System.IO.Path.GetExtension(fileName);
            var postfix = GetIconPostfixForState(state);

            var resourceAttempt = GetResourceByName($"{nameNoExtension}{postfix}{extension}");

            if (!resourceAttempt.HasValue)
            {
                resourceAttempt = GetResourceByName($"{nameNoExtension}{extension}");
            }

            if (resourceAttempt.HasValue)
            {
                return applicationResourcePackage.GetDrawable(resourceAttempt.Value);
            }

            return null;
        }

        /// <summary>
        /// Maps a file name to a generated resource id by reading the public static field of that
        /// name on Resource.Drawable by reflection. GetField is case-sensitive, so "Send" and
        /// "send" are different lookups, and an unknown name yields null instead of throwing.
        /// </summary>
        public static int? GetResourceByName(string name)
        {
            name = System.IO.Path.GetFileNameWithoutExtension(name);

            var item = typeof(Resource.Drawable).GetField(name);
            if (item != null)
            {
                return (int)item.GetValue(null);
            }

            return null;
        }

        /// <summary>
        /// Both themes use _g for disabled and _h for pressed; only enabled differs: _d under
        /// light, no postfix otherwise. In the dark theme the enabled lookup and its fallback
        /// therefore ask for the same name.
        /// </summary>
        private static string GetIconPostfixForState(ButtonState state)
        {
            // Case-insensitive, unlike SetColors, though SetTheme already stores lowercase names.
            if (string.Equals(_currentTheme, LightTheme, StringComparison.OrdinalIgnoreCase))
            {
                switch (state)
                {
                    case ButtonState.Disabled:
                        return "_g";
                    case ButtonState.Enabled:
                        return "_d";
                    case ButtonState.Pressed:
                        return "_h";
                    default:
                        return string.Empty;
                }
            }
            switch (state)
            {
                case ButtonState.Disabled:
                    return "_g";
                case ButtonState.Enabled:
                    return string.Empty;
                case ButtonState.Pressed:
                    return "_h";
                default:
                    return string.Empty;
            }
        }
    }
}
