/*
 * Passes when the active theme's name equals Theme. The match is exact and case-sensitive, and the
 * condition fails when no theme provider exists.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ThemeCondition : ConditionBase
    {
        public string Theme { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            var themeProvider = ServiceRegistry.RequestService<IThemeProvider>();
            return themeProvider != null && themeProvider.CurrentTheme == this.Theme;
        }
    }
}
