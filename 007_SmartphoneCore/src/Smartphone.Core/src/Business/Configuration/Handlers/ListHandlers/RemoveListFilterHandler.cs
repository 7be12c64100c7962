/*
 * Clears the active filter from the current page state, then writes the list property back so it
 * is refreshed without that filter. An empty FilterName removes whichever DynamicListFilter is
 * active; otherwise only a filter with exactly that name is removed. The handler halts when there
 * is no current IProcess.
 */
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Removes a list filter from a page state.
    /// </summary>
    /// <seealso cref="Smartphone.Core.Business.Configuration.Actions.DynamicFormActionHandler" />
    public class RemoveListFilterHandler : DynamicFormActionHandler
    {
        public string ListProperty { get; set; }
        public string FilterName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            if (process.CurrentPageState.TryGetValue("ActiveFilter", out object filterObj))
            {
                if (filterObj is DynamicListFilter df)
                {
                    if (string.IsNullOrEmpty(FilterName) || df.FilterName == FilterName)
                    {
                        process.CurrentPageState.Remove("ActiveFilter");
                    }
                }
            }

            // The list is read with list position respected and written back with root properties
            // refreshed and change notification off, the same refresh that UpdateListFilterHandler
            // performs.
            var listObj = context.GetProperty(ListProperty, ContextSource, ignoreListPosition: false);
            context.UpdateBag(UpdateSource, ListProperty, listObj, updateNotify: false, refreshRootProperties: true);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
