/*
 * Definitions for list layouts: row and header template containers, each paired with a condition,
 * plus the list control definition.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Row template that adds a delete condition and delete button text to a stack container.
    /// </summary>
    public class LayoutListContainer : StackContainer
    {
        public ICondition AllowDeleteCondition { get; set; }
        public string DeleteButtonText { get; set; }
    }

    public class LayoutListHeaderContainer : LayoutListContainer
    {
        public bool CalculateRowCount { get; set; }
        public string KeyProperty { get; set; }
        public List<Tuple<string, ICondition>> ConditionalCountHeaders { get; set; }
        public List<Tuple<string, Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers.IPropertyGenerator>> GeneratedHeaderFields { get; set; }

        /// <summary>
        /// Returns the metadata property names reached through the header's nested list containers
        /// and stacked controls, in walk order and possibly repeated.
        /// </summary>
        public IEnumerable<string> GetProperties()
        {
            return Helpers.TemplateProperties(this);
        }
    }

    public class LayoutListDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.List;

        public List<Tuple<ICondition, LayoutListHeaderContainer>> HeaderTemplates { get; set; }
        public List<Tuple<ICondition, LayoutListContainer>> Templates { get; set; }
        public DynamicListControl ControlDefinition { get; set; }
    }
}
