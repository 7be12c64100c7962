/*
 * Describes a hyperlink control whose text colour is chosen by ordered conditions. It also keeps a
 * lazily built, cached set of the property names those conditions depend on, which is used to
 * decide whether a property change requires a refresh. The default font size is read from the
 * theme at construction.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicHyperlinkControl : DynamicControl, IRefreshableControl
    {
        public DynamicHyperlinkControl() : base()
        {
            ControlType = DynamicControlType.Hyperlink;
            FontSize = FontSizeHelper.GetAdjustedSize(24);
        }

        public float FontSize { get; set; }

        public int? VerticalPaddingDp { get; set; }

        public string ForeColor { get; set; }

        /// <summary>
        /// When multiple colour conditions exist, they are evaluated in order, and the first to evaluate true is the one that will be returned
        /// </summary>
        public List<Tuple<ICondition, string>> ForeColorConditions { get; set; }

        /// <summary>
        /// Evaluates the conditions in list order against a context built from the selector and
        /// returns the colour of the first match. For example, with pairs (A, red) and (B, blue)
        /// where both hold, red wins. With no list or no match, it falls back to ForeColor and maps
        /// empty to null.
        /// </summary>
        public string GetForeColor(IConditionValueSelector cvs)
        {
            if (ForeColorConditions != null)
            {
                var context = Business.DynamicForms.EvaluationContext.FromSelector(cvs);

                foreach (var cc in ForeColorConditions)
                {
                    if (context.Evaluate(cc.Item1))
                    {
                        return cc.Item2;
                    }
                }
            }

            return string.IsNullOrEmpty(ForeColor) ? null : ForeColor;
        }

        public bool Center { get; set; }

        #region IRefreshableControl

        private HashSet<string> _dependencyProperties;

        public bool RequiresRefresh(string propertyName)
        {
            if (_dependencyProperties == null)
            {
                BuildDependencyProperties();
            }
            // A null name returns false before the set is consulted.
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

            // Null conditions contribute nothing, and a null list yields an empty set, so
            // RequiresRefresh then returns false for every name.
            ForeColorConditions?.ForEach(c =>
            {
                props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>());
            });

            _dependencyProperties = props;
        }
        #endregion
    }
}
