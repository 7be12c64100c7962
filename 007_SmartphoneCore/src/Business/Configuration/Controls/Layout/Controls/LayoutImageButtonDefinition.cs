using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutImageButtonDefinition : LayoutControlDefinition, IRefreshableControl, IBorderControl, IShadowControl
    {
        /// <summary>
        /// Built on first use and then cached. Later changes to any of the condition lists are not
        /// reflected.
        /// </summary>
        private HashSet<string> _dependencyProperties;

        public override LayoutControlType Type { get { return LayoutControlType.ImageButton; } }

        /// <summary>
        /// Vector text to display.
        /// </summary>
        public string VectorText { get; set; }

        /// <summary>
        /// Vector font style used with vector content.
        /// </summary>
        public VectorFontStyle? VectorFontStyle { get; set; }

        /// <summary>
        /// Gets or sets color conditions.
        /// </summary>
        public List<Tuple<ICondition, string, string>> ButtonColorConditions { get; set; }

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public int FontSize { get; set; }


        /// <summary>
        /// Gets or sets the fixed width, if the control is not to grow to fit.
        /// </summary>
        public int? FixedWidth { get; set; }

        /// <summary>
        /// The font size that all labels will shrink to, or null for no shrinking
        /// </summary>
        public int? ShrinkFontSize { get; set; }


        // IBorderControl implementation
        public int BorderWidth { get; set; }
        public string BorderColor { get; set; }
        public string BackgroundColor { get; set; }
        public int BorderCornerRadius { get; set; }

        // IShadowControl implementation
        public string ShadowColor { get; set; }
        public double ShadowOpacity { get; set; }
        public double ShadowRadius { get; set; }
        public double ShadowOffset { get; set; }

        /// <summary>
        /// Gets or sets conditions that let the text colour change based upon some status information.
        /// </summary>
        public List<Tuple<ICondition, string>> LabelColorConditions { get; set; }

        public List<Tuple<ICondition, LayoutFontWeight>> FontWeightConditions { get; set; }

        public bool TextAbove { get; set; }
        public object ActionData { get; set; }
        public bool SuppressMargins { get; set; }

        /// <summary>
        /// Setting Text replaces every label with LCID "*" with a single new one. Labels for other
        /// languages are kept. Reading Text never returns null.
        /// </summary>
        public string Text
        {
            get => Label ?? string.Empty;
            set
            {
                if (Labels == null)
                {
                    Labels = new List<Controls.DynamicControlLabel>();
                }
                Labels.RemoveAll(l => l.LCID == "*");
                Labels.Add(new Controls.DynamicControlLabel { LCID = "*", LabelText = value });
            }
        }

        /// <summary>
        /// There is no plain colour fallback here. With no list, or no condition that holds, the
        /// result is null.
        /// </summary>
        public string GetLabelColor(IConditionValueSelector cvs)
        {
            if (LabelColorConditions != null)
            {
                var ec = EvaluationContext.FromSelector(cvs);
                foreach (var cond in LabelColorConditions)
                {
                    // Each condition is passed to Evaluate exactly as stored, and the first one
                    // that evaluates true supplies the colour.
                    if (ec.Evaluate(cond.Item1))
                    {
                        return cond.Item2;
                    }
                }
            }
            return null;
        }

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
            // Names from all three condition lists are merged into one case-insensitive set. A
            // change to a name used by any of them makes RequiresRefresh return true.
            LabelColorConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>()));
            FontWeightConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>()));
            ButtonColorConditions?.ForEach(c => props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>()));
            _dependencyProperties = props;
        }
    }
}
