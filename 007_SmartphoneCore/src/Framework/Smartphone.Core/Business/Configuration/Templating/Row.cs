using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Templating
{
    public class Row
    {
        /// <summary>
        /// Creates a new instance of the Row class.
        /// </summary>
        public Row()
        {
            Cells = new List<Cell>();
        }


        /// <summary>
        /// Gets or sets the cells of the row, from left to right.
        /// </summary>
        public List<Cell> Cells
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the condition on the list item under which the row is shown; the row is always shown when none is set.
        /// </summary>
        public ICondition Condition
        {
            get;
            set;
        }
    }
}
