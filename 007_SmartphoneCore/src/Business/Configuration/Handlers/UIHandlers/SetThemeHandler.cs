using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SetThemeHandler : SharedActionHandler
    {
        public bool UseDarkTheme { get; set; }
        public List<Tuple<ThemeColorType, string>> ThemeColors { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var themeProvider = ServiceRegistry.RequestService<IThemeProvider>();
            if (themeProvider != null)
            {
                // The order is clear the overrides, set the theme, then apply the overrides. A
                // null ThemeColors is passed as an empty list, so the provider never receives
                // null.
                themeProvider.ClearOverrides();
                themeProvider.SetTheme(UseDarkTheme ? "Dark" : "Light");
                themeProvider.SetOverrides(ThemeColors ?? new List<Tuple<ThemeColorType, string>>());

                var viewModelShared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                viewModelShared?.CheckThemeChange();
            }

            return Task.FromResult(true);
        }
    }
}
