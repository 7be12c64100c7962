/*
 * Selects or toggles the active list filter stored in the current page state under "ActiveFilter",
 * then refreshes the list property. Choosing the filter that is already active removes it only
 * when that filter has Toggle set; otherwise the state stays as it is. Any other name is looked up
 * among the filters of every list control in the control set for the current orientation.
 */
using System.Linq;
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Updates a list filter from the available filters on a list control.
    /// </summary>
    /// <seealso cref="Smartphone.Core.Business.Configuration.Actions.DynamicFormActionHandler" />
    public class UpdateListFilterHandler : DynamicFormActionHandler
    {
        public string ListProperty { get; set; }
        public string FilterName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            bool newFilter = true;
            if (process.CurrentPageState.TryGetValue("ActiveFilter", out object filterObj))
            {
                if (filterObj is DynamicListFilter df && df.FilterName == FilterName)
                {
                    newFilter = false;
                    if (df.Toggle)
                    {
                        // clicked on same filter, remove it
                        process.CurrentPageState.Remove("ActiveFilter");
                    }
                }
            }

            if (newFilter)
            {
                // only check the active page
                var filter = process.FullControlSet(Orientation.Current).OfType<DynamicListControl>().SelectMany(x => x.Filters).FirstOrDefault(f => f.FilterName == FilterName);
                // The first filter with a matching name wins. When none matches, a previously
                // active filter with a different name stays in place.
                if (filter != null)
                {
                    process.CurrentPageState["ActiveFilter"] = filter;
                }
            }

            // The list is reread with list position respected and written back with root
            // properties refreshed and change notification off.
            var listObj = context.GetProperty(ListProperty, ContextSource, ignoreListPosition: false);
            context.UpdateBag(UpdateSource, ListProperty, listObj, updateNotify: false, refreshRootProperties: true);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
