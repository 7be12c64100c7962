/*
 * Replaces a list control's named row template with one rebuilt from cell settings in the process
 * property bag, then saves the new template. The first DynamicListControl named ListName on any
 * page is searched for the template. The settings are grouped by RowIndex into rows of cells, and
 * the new template takes the old one's index. The handler halts without an IProcess and otherwise
 * continues, even when the list, the template or the settings are missing.
 */
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Templating;
using Smartphone.Core.Framework;
using Smartphone.Core.DAL;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    public class ListSetCellConfigHandler : DynamicFormActionHandler
    {
        public string ListName { get; set; }
        public string ListTemplateName { get; set; }
        public string ListConfigPropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            var list = process.Config.Pages.SelectMany(c => c.Controls)
                .FirstOrDefault(c => c is DynamicListControl && ((DynamicListControl)c).ControlName == ListName) as DynamicListControl;
            if (list != null)
            {
                var listTempl = list.RowTemplates.FirstOrDefault(r => r.Name == ListTemplateName);
                if (listTempl != null)
                {
                    var runTimeListTempl = new ListTemplate()
                    {
                        Name = ListTemplateName,
                        Condition = listTempl.Condition,
                        Rows = new System.Collections.Generic.List<Row>()
                    };

                    // This is read straight from the property bag, not through ContextSource. A
                    // missing or non-array value leaves the template unchanged.
                    var cellConfigSettings = context.CurrentProcess.PropertyBag[ListConfigPropertyName] as Newtonsoft.Json.Linq.JArray;

                    if(cellConfigSettings != null)
                    {
                        // Groups come out in order of first appearance, not in numeric order. For
                        // example, settings with RowIndex "1", "0", "1" give a first row of two
                        // cells and a second row of one cell.
                        var sortedRows = cellConfigSettings.GroupBy(t => t.Value<string>("RowIndex"));

                        foreach (var row in sortedRows)
                        {
                            // create row
                            var r = new Row()
                            {
                                Cells = new System.Collections.Generic.List<Cell>()
                            };

                            // add cells
                            foreach (var cell in row)
                            {
                                r.Cells.Add(CellConverters.ToCellObject(cell));
                            }

                            // add to list structure
                            runTimeListTempl.Rows.Add(r);
                        }

                        // The new template is inserted at the old index so it keeps its place
                        // among the list's row templates.
                        int i = list.RowTemplates.IndexOf(listTempl);
                        list.RowTemplates.Remove(listTempl);
                        list.RowTemplates.Insert(i, runTimeListTempl);

                        // Save template
                        var sp = ServiceRegistry.RequestService<IStorageProvider>();
                        if (sp != null)
                        {
                            // The template is saved only when a storage provider is registered.
                            // The file name joins the fixed prefix and the template name.
                            sp.SaveFile($"ListTemplate{ ListTemplateName}", runTimeListTempl.SerializeToJsonString());
                        }
                    }
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
