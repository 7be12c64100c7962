// Stand-in for AndroidX.Core.Graphics.ColorUtils (Xamarin.AndroidX): colour arithmetic.
using System;

namespace AndroidX.Core.Graphics
{
    public sealed partial class ColorUtils : Java.Lang.Object
    {
        /// <summary>The relative luminance of an ARGB colour, 0 for black to 1 for white (sRGB, WCAG 2.0).</summary>
        public static double CalculateLuminance(int color)
        {
            static double Linear(int channel)
            {
                var c = channel / 255.0;
                return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
            }

            return 0.2126 * Linear((color >> 16) & 0xFF) + 0.7152 * Linear((color >> 8) & 0xFF) + 0.0722 * Linear(color & 0xFF);
        }
    }
}
