/*
 * Text button definition whose label colour, font weight and button colour can vary by condition,
 * with shadow settings and action data. It collects the record properties those conditions depend
 * on and caches them, so callers can tell whether a change to a property means the button must be
 * refreshed.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutTextButtonDefinition : LayoutControlDefinition, IRefreshableControl, IShadowControl
    {
        public override LayoutControlType Type => LayoutControlType.TextButton;
        public List<System.Tuple<ICondition, string, string>> ButtonColorConditions { get; set; }
        public int FontSize { get; set; }
        public List<System.Tuple<ICondition, string>> LabelColorConditions { get; set; }
        public List<System.Tuple<ICondition, LayoutFontWeight>> FontWeightConditions { get; set; }

        public object ActionData { get; set; }

        public string ShadowColor { get; set; }
        public double ShadowOpacity { get; set; }
        public double ShadowRadius { get; set; }
        public double ShadowOffset { get; set; }

        /// <summary>
        /// Reading falls back to an empty string when Label is null; writing replaces any label
        /// with LCID "*" by one new label holding the value, creating Labels if needed and leaving
        /// other labels alone.
        /// </summary>
        public new string Text
        {
            get { return Label ?? string.Empty; }
            set
            {
                if (Labels == null)
                    Labels = new List<Controls.DynamicControlLabel>();
                Labels.RemoveAll(l => l.LCID == "*");
                Labels.Add(new Controls.DynamicControlLabel() { LCID = "*", LabelText = value });
            }
        }
        /// <summary>
        /// Returns the colour of the first entry in list order whose condition is null or evaluates
        /// true, so a null condition acts as a catch-all; returns null when none matches or the
        /// list is absent.
        /// </summary>
        public string GetLabelColor(IConditionValueSelector cvs)
        {
            if (LabelColorConditions != null)
            {
                var evaluationContext = EvaluationContext.FromSelector(cvs);
                foreach (var labelCondition in LabelColorConditions)
                {
                    if (labelCondition.Item1 == null || evaluationContext.Evaluate(labelCondition.Item1))
                    {
                        return labelCondition.Item2;
                    }
                }
            }
            return null;
        }

        HashSet<string> _dependencyProperties;
        /// <summary>
        /// Builds the dependency set on first use; a null property name never counts as a
        /// dependency. Lookups ignore case, so "Status" matches a condition on "status".
        /// </summary>
        public bool RequiresRefresh(string propertyName)
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            return propertyName != null && _dependencyProperties.Contains(propertyName);
        }

        public IEnumerable<string> GetDependencyProperties()
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            return _dependencyProperties;
        }

        /// <summary>
        /// Unions the properties read by all label colour, font weight and button colour
        /// conditions, skipping null conditions. The set is built once and is not rebuilt if the
        /// condition lists change later.
        /// </summary>
        private void BuildDependencyProperties()
        {
            var props = new HashSet<string>(System.StringComparer.CurrentCultureIgnoreCase);
            LabelColorConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? System.Array.Empty<string>()));
            FontWeightConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? System.Array.Empty<string>()));
            ButtonColorConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? System.Array.Empty<string>()));
            _dependencyProperties = props;
        }
    }
}
