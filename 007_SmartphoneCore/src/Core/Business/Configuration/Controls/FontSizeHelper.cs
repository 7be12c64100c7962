/*
 * Keeps one theme provider in static state shared by all callers and derives default font sizes
 * from it. A theme whose mobile font is not OpenSans gets the larger sizes, while OpenSans or no
 * theme set yet gets sizes two points smaller. Call SetTheme before building controls whose
 * constructors read these sizes.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public static class FontSizeHelper
    {
        private static IThemeProvider _theme;

        public static void SetTheme(IThemeProvider tp)
        {
            _theme = tp;
        }

        public static float GetDefaultFontSize()
        {
            if(_theme != null && _theme.MobileFont != MobileFont.OpenSans)
            {
                return 24;
            }

            return 22;
        }

        public static float GetDefaultNotificationFontSize()
        {
            if(_theme != null && _theme?.MobileFont != MobileFont.OpenSans)
            {
                return 16;
            }
            return 14;
        }

        public static float GetDefaultButtonFontSize()
        {
            if (_theme != null && _theme?.MobileFont != MobileFont.OpenSans)
            {
                return 20;
            }
            return 18;
        }

        /// <summary>
        /// Example: 26 stays 26 under a non-OpenSans theme and becomes 24 under OpenSans or with no
        /// theme set.
        /// </summary>
        public static float GetAdjustedSize(float existing)
        {
            if (_theme != null && _theme?.MobileFont != MobileFont.OpenSans)
            {
                return existing;
            }

            return existing - 2;
        }
    }
}
