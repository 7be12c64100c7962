/*
 * Extension methods that style a TextView or Button from ThemeProvider's static colors and
 * FontProvider's standard typeface, each returning the same view for chaining. Colors are read at
 * the moment of the call, so a later theme or override change does not reach views already themed.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidAppResources = Android.Content.Res.Resources;
using ColorBuilder = Smartphone.App.Android.Framework.Builders.ColorBuilder;
using DrawableBuilder = Smartphone.App.Android.Framework.Builders.DrawableBuilder;
using FontProvider = Smartphone.App.Android.Framework.Util.FontProvider;

namespace Smartphone.App.Android.Framework.Theming
{
    public static class ThemingExtensions
    {
        /// <summary>
        /// Text color precedence: an explicit textColor, else colorList, else a state list of
        /// Foreground with Disabled for disabled views. The typeface falls back to
        /// FontProvider.StandardTypeface, and the background is replaced only when one is passed.
        /// </summary>
        public static TextView Theme(this TextView textView, Typeface typeface = null, Color? textColor = null, ColorStateList colorList = null, Drawable background = null)
        {
            if (textColor != null)
            {
                textView.SetTextColor((Color)textColor);
            }
            else if (colorList != null)
            {
                textView.SetTextColor(colorList);
            }
            else
            {
                var list = new ColorBuilder(ThemeProvider.Foreground)
                                    .WhenDisabled(ThemeProvider.Disabled)
                                    .Build();

                textView.SetTextColor(list);
            }

            textView.SetTypeface(typeface ?? FontProvider.StandardTypeface, global::Android.Graphics.TypefaceStyle.Normal);

            if (background != null)
            {
                textView.Background = background;
            }

            return textView;
        }

        /// <summary>
        /// textColor falls back to ThemeProvider.ButtonColor in both branches; backgroundColor is
        /// passed to DrawableBuilder alongside the original drawable.
        /// </summary>
        public static Button Theme(this Button button, Typeface typeface = null, Color? textColor = null, Color? backgroundColor = null, bool noBackground = false)
        {
            button.SetTypeface(typeface ?? FontProvider.StandardTypeface, global::Android.Graphics.TypefaceStyle.Normal);

            // Captured before Background is reassigned below, since both branches build the new
            // background from the original drawable.
            var ogDrawable = button.Background;

            // With a background, the text gets one flat color and the background gets a pressed
            // entry from the original drawable. Without one, the text itself carries pressed and
            // disabled feedback through ButtonPressedColor and Disabled.
            if (noBackground == false)
            {
                button.SetTextColor((Color)(textColor ?? ThemeProvider.ButtonColor));

                button.Background = new DrawableBuilder(button.Context)
                                                .Default(ogDrawable, backgroundColor)
                                                .WhenPressed(ogDrawable)
                                                .Build();
            }
            else
            {
                var textBuilder = new ColorBuilder((Color)(textColor ?? ThemeProvider.ButtonColor))
                                                    .WhenPressed(ThemeProvider.ButtonPressedColor)
                                                    .WhenDisabled(ThemeProvider.Disabled)
                                                    .Build();

                button.SetTextColor(textBuilder);

                button.Background = new DrawableBuilder(button.Context)
                                                .Default(ogDrawable, backgroundColor)
                                                .Build();
            }

            return button;
        }
    }
}
