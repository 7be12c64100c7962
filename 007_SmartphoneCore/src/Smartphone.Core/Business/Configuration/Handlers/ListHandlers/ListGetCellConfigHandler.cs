using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Flattens the cells of one row template, from a list control on the current page, into a
    /// single JArray that can be edited.
    /// </summary>
    public class ListGetCellConfigHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the name of the list.
        /// </summary>
        /// <value>The name of the list (on the current form page).</value>
        public string ListName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the list template.
        /// </summary>
        /// <value>The name of the list template.</value>
        public string ListTemplateName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result property name which will be added to the context of the properly json configuration for a given list which can be used for editing.
        /// </summary>
        /// <value>The result property.</value>
        public string ResultProperty
        {
            get;
            set;
        }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Only controls directly in CurrentPage.Controls are searched, matching ControlName
            // exactly.
            var lcontrol = context.CurrentProcess.CurrentPage.Controls.FirstOrDefault(c => c is DynamicListControl && ((DynamicListControl)c).ControlName == ListName) as DynamicListControl;

            if(lcontrol != null)
            {
                var template = lcontrol.RowTemplates.FirstOrDefault(r => r.Name == ListTemplateName);

                if(template != null)
                {
                    var rowJArray = new JArray();
                    // Row numbering starts at 1 and advances once per row. For example, every cell
                    // of the second row carries RowIndex 2, and an empty ValueProperty there
                    // becomes "PadRow2".
                    var rowIndex = 1;

                    foreach (var row in template.Rows)
                    {
                        foreach (var o in row.Cells.Select(c => c.ToCellJson(rowIndex)))
                        {
                            rowJArray.Add(o);
                        }

                        rowIndex++;
                    }

                    // If the list or the template is not found, the result property is left as it
                    // was.
                    context.UpdateBag(UpdateSource, ResultProperty, rowJArray, false);
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
