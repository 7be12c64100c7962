/*
 * Describes a text label on a layout with alignment and font settings, plus condition lists for
 * text colour, font weight and a small indicator's colour. Each conditional getter picks the first
 * entry whose condition holds and otherwise falls back to a static value or null. Text reads the
 * current localized label and writes a "*" entry. The refresh check uses property names gathered
 * lazily from the fore-colour conditions.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describes a text label on a layout.
    /// </summary>
    public class LayoutLabelDefinition : LayoutControlDefinition, IAlignmentControl, IFontControl, IRefreshableControl
    {
        /// <summary>
        /// Built on the first refresh query and then reused unchanged.
        /// </summary>
        private HashSet<string> _dependencyProperties;

        public LayoutAlignment Alignment { get; set; }
        public LayoutFontWeight Weight { get; set; }
        public int? FontSize { get; set; }
        public string ForeColor { get; set; }
        public VectorFontStyle? VectorFontStyle { get; set; }

        /// <summary>
        /// Gets or sets conditions that let the text colour change based upon some status information.
        /// </summary>
        public List<Tuple<ICondition, string>> ForeColorConditions { get; set; }

        /// <summary>
        /// Gets or sets conditions that let the font weight change based on some status information.
        /// </summary>
        public List<Tuple<ICondition, LayoutFontWeight>> FontWeightConditions { get; set; }

        public bool MultiLine { get; set; }
        public override LayoutControlType Type { get { return LayoutControlType.Label; } }

        #region Indicator Props

        public int? IndicatorRadius { get; set; }

        /// <summary>
        /// Unlike ForeColor, the indicator has no static fallback colour.
        /// </summary>
        public List<Tuple<ICondition, string>> IndicatorColors { get; set; }

        public int IndicatorInsetX { get; set; }
        public int IndicatorInsetY { get; set; }

        /// <summary>
        /// Builds its own EvaluationContext from the selector, unlike GetForeColor, which takes a
        /// ready context. The first entry whose condition is null or true wins; if none match, the
        /// result is null.
        /// </summary>
        public string GetIndicatorColor(IConditionValueSelector cvs)
        {
            if (IndicatorColors != null)
            {
                var ec = EvaluationContext.FromSelector(cvs);
                foreach (var cond in IndicatorColors)
                {
                    if (cond.Item1 != null)
                    {
                        if (!ec.Evaluate(cond.Item1))
                        {
                            continue;
                        }
                    }
                    return cond.Item2;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// First match wins. For example, [(false, "red"), (null, "grey")] gives "grey", because a
        /// null condition always matches. With no match and an empty ForeColor, the result is null.
        /// </summary>
        public string GetForeColor(EvaluationContext ec)
        {
            if (ForeColorConditions != null)
            {
                foreach (var cond in ForeColorConditions)
                {
                    if (cond.Item1 != null)
                    {
                        if (!ec.Evaluate(cond.Item1))
                        {
                            continue;
                        }
                    }
                    return cond.Item2;
                }
            }
            if (!string.IsNullOrEmpty(ForeColor))
            {
                return ForeColor;
            }
            return null;
        }

        /// <summary>
        /// Same first-match rule, but the fallback is Weight, so a weight is always returned.
        /// </summary>
        public LayoutFontWeight GetFontWeight(EvaluationContext ec)
        {
            if (FontWeightConditions != null)
            {
                foreach (var cond in FontWeightConditions)
                {
                    if (cond.Item1 != null)
                    {
                        if (!ec.Evaluate(cond.Item1))
                        {
                            continue;
                        }
                    }
                    return cond.Item2;
                }
            }
            return Weight;
        }

        public string Text
        {
            // Reads through Label, so it returns whichever entry CurrentLabel picks, which need
            // not be the "*" entry the setter wrote.
            get => Label ?? string.Empty;
            set
            {
                if (Labels == null)
                {
                    Labels = new List<DynamicControlLabel>();
                }
                // Removing before adding keeps at most one "*" entry; entries for other LCIDs are
                // left in place.
                Labels.RemoveAll(l => l.LCID == "*");
                Labels.Add(new DynamicControlLabel { LCID = "*", LabelText = value });
            }
        }

        public bool RequiresRefresh(string propertyName)
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            // A null property name never requires a refresh.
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

        private void BuildDependencyProperties()
        {
            // Case is ignored under the current culture, so "Status" and "status" count as one
            // property.
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // Only the fore-colour conditions feed the set; a null condition adds nothing.
            ForeColorConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? new string[0]));
            _dependencyProperties = props;
        }
    }
}
