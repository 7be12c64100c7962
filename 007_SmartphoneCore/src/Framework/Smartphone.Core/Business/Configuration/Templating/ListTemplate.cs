using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Templating
{
    /// <summary>
    /// The layout of a list item (or of a group header): rows of cells, shown for the items that match its condition.
    /// </summary>
    public class ListTemplate
    {
        /// <summary>
        /// Creates a new instance of the ListTemplate class.
        /// </summary>
        public ListTemplate()
        {
            Name = string.Empty;
            Rows = new List<Row>();
            OrientationMode = OrientationMode.Agnostic;
        }


        /// <summary>
        /// Gets or sets the name of the template; a template given none is named by the empty string.
        /// </summary>
        public string Name
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the condition an item must match to be shown with this template; the first matching template is used.
        /// </summary>
        public ICondition Condition
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the orientation of the device in which this template is used.
        /// </summary>
        public OrientationMode OrientationMode
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the rows of the template.
        /// </summary>
        public List<Row> Rows
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether a group header built from this template holds the number of items in its group (HeaderRowCount).
        /// </summary>
        public bool CalculateRowCount
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the header properties that hold the number of items of the group that match a condition (all of them when the condition is null).
        /// </summary>
        public List<Tuple<string, ICondition>> ConditionalCountHeaders
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the header properties whose values are generated from the header.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> GeneratedHeaderFields
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether items shown with this template can be deleted.
        /// </summary>
        public bool AllowDelete
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the condition under which an item may be deleted, when deleting is allowed.
        /// </summary>
        public ICondition AllowDeleteCondition
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the 'back' colour of a selected item.
        /// </summary>
        public string SelectedBackColor
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether the item is not highlighted while it is pressed.
        /// </summary>
        public bool IgnoreHighlighting
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets whether the text of the cells may take several lines.
        /// </summary>
        public bool DynamicContent
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the 'back' colour of a cell for an item: the cell's selected colour (or the template's) when the item
        /// is selected, otherwise the colour of the first back colour condition that the item matches, or the cell's back colour.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="item">The item shown.</param>
        /// <param name="selected">Whether the item is selected.</param>
        public string GetBackColor(Cell cell, IConditionValueSelector item, bool selected)
        {
            if (selected)
            {
                var selectedColor = !string.IsNullOrEmpty(cell.SelectedBackColor) ? cell.SelectedBackColor : SelectedBackColor;
                if (!string.IsNullOrEmpty(selectedColor))
                {
                    return selectedColor;
                }
            }

            return GetConditionalColor(cell.BackColorConditions, item) ?? cell.BackColor;
        }


        /// <summary>
        /// Gets the 'fore' colour of a cell for an item: the colour of the first fore colour condition that the item
        /// matches, or the cell's fore colour.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="item">The item shown.</param>
        public string GetColor(Cell cell, IConditionValueSelector item)
        {
            return GetConditionalColor(cell.ForeColorConditions, item) ?? cell.ForeColor;
        }


        /// <summary>
        /// Gets the colour of the padding around the rows: when every cell of the item has the same 'back' colour,
        /// the padding takes it too, so that the item is coloured from edge to edge; otherwise null. Hidden rows do not count.
        /// </summary>
        /// <param name="item">The item shown.</param>
        public string GetFillRowPaddingColor(IConditionValueSelector item)
        {
            var ec = EvaluationContext.FromSelector(item);
            var colors = Rows.Where(r => r.Condition == null || ec.Evaluate(r.Condition, null, EvaluationContextSource.PropertyBag))
                .SelectMany(r => r.Cells)
                .Select(c => GetBackColor(c, item, false))
                .Distinct()
                .ToList();
            return colors.Count == 1 && !string.IsNullOrEmpty(colors[0]) ? colors[0] : null;
        }


        private static string GetConditionalColor(List<Tuple<ICondition, string>> conditions, IConditionValueSelector item)
        {
            if (conditions == null || !conditions.Any())
            {
                return null;
            }

            var ec = EvaluationContext.FromSelector(item);
            foreach (var cond in conditions)
            {
                if (cond.Item1 == null || ec.Evaluate(cond.Item1))
                {
                    return cond.Item2;
                }
            }

            return null;
        }
    }
}
