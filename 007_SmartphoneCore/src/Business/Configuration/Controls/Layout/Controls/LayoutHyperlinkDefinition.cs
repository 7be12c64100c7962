using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describes a hyperlink control for navigating to different areas of the app.
    /// </summary>
    public class LayoutHyperlinkDefinition : LayoutControlDefinition, IRefreshableControl, IAlignmentControl, IFontControl
    {
        /// <summary>
        /// Built on first use and then cached. Later changes to ForeColorConditions are not
        /// reflected.
        /// </summary>
        private HashSet<string> _dependencyProperties;

        public override LayoutControlType Type { get { return LayoutControlType.Hyperlink; } }

        /// <summary>
        /// Gets ot sets the font size for the display area.
        /// </summary>
        public int? FontSize { get; set; }

        /// <summary>
        /// Gets or sets the weight of the font.
        /// </summary>
        public LayoutFontWeight Weight { get; set; }

        /// <summary>
        /// Vector font style used with vector content.
        /// </summary>
        public VectorFontStyle? VectorFontStyle { get; set; }

        /// <summary>
        /// Gets or sets the basic colour of the text.
        /// </summary>
        public string ForeColor { get; set; }

        /// <summary>
        /// Gets or sets the text displayed for the control, if different from
        /// the label.
        /// </summary>
        public string Text
        {
            // Never returns null. A missing label reads as an empty string.
            get => Label ?? string.Empty;
            set
            {
                // Setting Text removes every label with LCID "*" and adds one new one. Repeated
                // sets therefore leave exactly one wildcard label, and labels for other languages
                // are kept.
                if (Labels == null)
                {
                    Labels = new List<DynamicControlLabel>();
                }
                Labels.RemoveAll(l => l.LCID == "*");
                Labels.Add(new DynamicControlLabel { LCID = "*", LabelText = value });
            }
        }

        /// <summary>
        /// Gets or sets conditions that let the text colour change based upon some status information.
        /// </summary>
        public List<Tuple<ICondition, string>> ForeColorConditions { get; set; }

        /// <summary>
        /// Get the foreground colour based upon a condition value selector.
        /// </summary>
        /// <param name="cvs">The item that returns the colours.</param>
        /// <returns>The hyperlink colour.</returns>
        public string GetForeColor(IConditionValueSelector cvs)
        {
            // The first condition that holds wins, and a null condition always matches. If none
            // match, ForeColor is used, and null is returned when that is empty.
            if (ForeColorConditions != null)
            {
                // The context is only built when there are conditions to evaluate.
                var ec = EvaluationContext.FromSelector(cvs);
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

        public LayoutAlignment Alignment { get; set; }

        public bool RequiresRefresh(string propertyName)
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            // A null name never needs a refresh. Other names are matched without regard to case.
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
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // Only names referenced by ForeColorConditions are collected. A null condition
            // contributes nothing.
            ForeColorConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>()));
            _dependencyProperties = props;
        }
    }
}
