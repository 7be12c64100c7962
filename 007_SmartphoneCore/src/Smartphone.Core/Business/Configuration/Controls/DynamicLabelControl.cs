using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Only changes to properties read by ForeColorConditions make this label ask for a refresh.
    /// </summary>
    public class DynamicLabelControl : DynamicControl, IRefreshableControl
    {
        public DynamicLabelControl() : base()
        {
            ControlType = DynamicControlType.Label;
            // Example: 24 becomes 22 for OpenSans or when no theme is set.
            FontSize = FontSizeHelper.GetAdjustedSize(24);
        }

        public bool Center { get; set; }

        /// <summary>
        /// This allows for any string (colour hex) or optional control GUID reference (the value will attempt to be found in the controlname)
        /// </summary>
        public string ForeColor { get; set; }

        /// <summary>
        /// When multiple colour conditions exist, they are evaluated in order, and the first to evaluate true is the one that will be returned
        /// </summary>
        public List<Tuple<ICondition, string>> ForeColorConditions { get; set; }

        public float FontSize { get; set; }

        /// <summary>
        /// Supports a bold font
        /// </summary>
        public bool UseBoldFont { get; set; }

        public bool UseMediumFont { get; set; }

        /// <summary>
        /// Indicates whether to display the header of a header/value pair as bold when used
        /// </summary>
        public bool DisplayHeadingInBold { get; set; }
        public bool DisplayHeadingInMedium { get; set; }
        public int? VerticalPaddingDp { get; set; }

        public bool AlignRight { get; set; }

        public bool AlignHeaderRight { get; set; }
        
        public string GetForeColor(IConditionValueSelector cvs)
        {
            if (ForeColorConditions != null)
            {
                var context = Business.DynamicForms.EvaluationContext.FromSelector(cvs);

                // The first condition that is true wins, and its colour is returned as stored,
                // even if empty.
                foreach (var cc in ForeColorConditions)
                {
                    if (context.Evaluate(cc.Item1))
                    {
                        return cc.Item2;
                    }
                }
            }

            // An empty ForeColor falls back to null rather than the empty string.
            return string.IsNullOrEmpty(ForeColor) ? null : ForeColor;
        }

        public bool ValueOnLeft { get; set; }

        /// <summary>
        /// Fixed at false, so subclasses such as DynamicIconLabelControl also stay non-editable.
        /// </summary>
        [JsonIgnore]
        public override bool IsEditable => false;

        #region IRefreshableControl

        /// <summary>
        /// Filled on first use, so replacing ForeColorConditions afterwards is not reflected.
        /// DynamicSetControl hands its own list to the labels it generates.
        /// </summary>
        private HashSet<string> _dependencyProperties;

        public bool RequiresRefresh(string propertyName)
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            // A null name never matches. Case is ignored under the current culture.
            return propertyName != null && _dependencyProperties.Contains(propertyName);

        }

        public IEnumerable<string> GetDependencyProperties()
        {
            if(_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            return _dependencyProperties;
        }

        private void BuildDependencyProperties()
        {
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

            ForeColorConditions?.ForEach(c =>
            {
                props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>());
            });

            _dependencyProperties = props;
        }
        #endregion
    }
}
