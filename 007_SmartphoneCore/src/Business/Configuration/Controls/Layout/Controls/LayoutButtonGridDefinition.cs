/*
 * Describes a grid of buttons built from inner value controls. To know when to redraw, it gathers
 * the property names that the inner controls' visibility conditions read. This set is built on the
 * first query and then reused, so a changed property can be checked with a set lookup.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describes a grid of buttons for selecting between items.
    /// </summary>
    public class LayoutButtonGridDefinition : LayoutControlDefinition, IControlHost, IRefreshableControl
    {
        /// <summary>
        /// Built lazily and not rebuilt, so changes to InnerControls after the first query are not
        /// seen.
        /// </summary>
        private HashSet<string> _dependencyProperties;

        public override LayoutControlType Type { get { return LayoutControlType.ButtonGrid; } }

        /// <summary>
        /// When set, renders the controls in fixed positions.
        /// </summary>
        public int? FixedWidth { get; set; }
        
        /// <summary>
        /// Gets or sets controls contained within the button grid
        /// </summary>
        public List<IValueControl> InnerControls { get; set; }

        public int Width { get; set; }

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
            // The comparison ignores case using the current culture, so "Status" and "status"
            // count as the same property.
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // A null InnerControls list, or a control with no visibility condition, adds nothing
            // and leaves the set empty.
            InnerControls?.ForEach(c => props.UnionWith(c.VisibilityCondition?.GetDependencyProperties() ?? Array.Empty<string>()));
            _dependencyProperties = props;
        }
    }
}
