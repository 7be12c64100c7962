using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// This Handler replaces the item of a list property whose key matches the Action Data JObject, after applying the updaters to it
    /// </summary>
    public class ActionDataUpdateListItemHandler : DynamicFormActionHandler
    {
	    public string ListProperty { get; set; }
		public string ListKeyPropertyName { get; set; }

	    public List<IListPropertyUpdater> Updaters { get; set; }

	    public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
	    {
		    if(action.Data is JObject updateValue)
		    {
				// ListProperty must hold a JArray in the context source; any other value makes
				// this handler do nothing.
				var prop = context.GetProperty(ListProperty, ContextSource);
				var list = prop as JArray;

				// If we don't match something, continue
			    if(list == null || updateValue == null)
			    {
					return Task.FromResult(new HandlerResult(HandlerResults.Continue));
			    }

			    // Items match on the string value of ListKeyPropertyName and only the first match
			    // is replaced; a payload lacking the key matches the first item that also lacks
			    // it.
			    var item = list.FirstOrDefault(i => i.Value<string>(ListKeyPropertyName) == updateValue.Value<string>(ListKeyPropertyName));

				// If the item is not found, continue
			    if(item == null)
			    {
					return Task.FromResult(new HandlerResult(HandlerResults.Continue));
			    }

				// Update using the updaters
			    if(Updaters != null)
			    {
				    foreach(var updater in Updaters)
				    {
					    // Updaters write into the incoming payload before it replaces the item, so
					    // their values end up in the list.
					    updater.UpdateProperty(updateValue, context, UpdateSource);
				    }
			    }

				item.Replace(updateValue);

				// Replace changes the array in place, so the change is announced explicitly.
				context.CurrentProcess.PropertyBag.NotifyPropertyChange(ListProperty);
		    }
						
		    return Task.FromResult(new HandlerResult(HandlerResults.Continue));
	    }
    }
}
