/*
 * Describes a button control that holds condition-and-button pairs, exposes those buttons as its
 * hosted controls, and reports which property names its conditions depend on. The dependency set
 * is built lazily on the first call to RequiresRefresh or GetDependencyProperties and is then
 * cached for the life of the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicConditionalButton : DynamicControl, IControlHost, IRefreshableControl
    {
        public DynamicConditionalButton()
        {
            ControlType = DynamicControlType.ConditionalButton;
            ButtonOptions = new List<Tuple<ICondition, DynamicButtonControl>>();
        }

        public List<Tuple<ICondition, DynamicButtonControl>> ButtonOptions { get; set; }

        /// <summary>
        /// A new list is built from ButtonOptions on each get, so adding to the returned list
        /// leaves the options unchanged; there is no setter.
        /// </summary>
        public List<IValueControl> InnerControls
        {
            get { return ButtonOptions.Select(b => b.Item2).Cast<IValueControl>().ToList(); }
        }

        #region IRefreshableControl

        private HashSet<string> _dependencyProperties;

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

        private void BuildDependencyProperties()
        {
            // Matching ignores case under the current culture, so 'Status' and 'status' count as
            // one dependency and either name makes RequiresRefresh return true.
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

            ButtonOptions?.ForEach(c =>
            {
                props.UnionWith(c.Item1?.GetDependencyProperties() ?? Array.Empty<string>());
            });

            _dependencyProperties = props;
        }

        #endregion
    }
}
