/*
 * Theme state for dynamic forms: a named theme, color overrides given as ThemeColorType and string
 * pairs, a font, and flags for hint text, autocomplete and automatic font sizing.
 */
using System.Collections.Generic;
using System;
using Smartphone.Core.Business.Configuration;

namespace Smartphone.Core.Business.DynamicForms
{
    public interface IThemeProvider
    {
        //
        // API
        //

        void SetTheme(string theme);
        void ClearOverrides();
        void ClearTheme();
        string CurrentTheme { get; }

        void SetOverrides(List<Tuple<ThemeColorType, string>> overrides);
        void SetFont(MobileFont font);

        //
        // Properties
        //

        MobileFont MobileFont { get; }
        bool DisplayHintText { get; set; }
        bool SuppressAutoComplete { get; set; }
        bool AutoAdjustFontSize { get; set; }
        
    }
}
