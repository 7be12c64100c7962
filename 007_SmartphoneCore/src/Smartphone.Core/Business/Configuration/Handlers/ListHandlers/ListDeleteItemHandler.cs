using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Removes the first list item whose ListKeyPropertyName value equals the lookup key, then
    /// announces the change.
    /// </summary>
    public class ListDeleteItemHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the lookup source property.
        /// </summary>
        /// <value>The lookup source property.</value>
        public string LookupSourcePropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the action source property name, which reads the key of the item to be deleted from the DynamicActionData
        /// </summary>
        /// <value>The name of the action source property.</value>
        public string ActionSourcePropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the list key property.
        /// </summary>
        /// <value>The name of the list key property.</value>
        public string ListKeyPropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the list property.
        /// </summary>
        /// <value>The name of the list property.</value>
        public string ListProperty
        {
            get;
            set;
        }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if(context.GetProperty(this.ListProperty, this.ContextSource) is JArray listProperty)
            {
                string lookupKey = null;

                // When LookupSourcePropertyName is set, it takes precedence. Action data is then
                // never consulted, even if the context value is null.
                if(!string.IsNullOrEmpty(this.LookupSourcePropertyName))
                {
                    var lookupObject = context.GetProperty(this.LookupSourcePropertyName, this.ContextSource);
                    if (lookupObject != null)
                    {
                        lookupKey = lookupObject.ToString();
                    }
                }
                else if(action.Data != null && action.Data is JObject obj)
                {
                    lookupKey = obj.Value<string>(ActionSourcePropertyName);
                }

                if(lookupKey != null)
                {
                    // Items are compared by the string value of their key property. Only the first
                    // match is removed, and any duplicates stay.
                    var item = listProperty.FirstOrDefault(i => i.Value<string>(this.ListKeyPropertyName) == lookupKey.ToString());

                    if(item != null)
                    {
                        listProperty.Remove(item);
                        // The array is changed in place, so the change is announced explicitly on
                        // the current process's property bag.
                        context.CurrentProcess.PropertyBag.NotifyPropertyChange(this.ListProperty);
                    }
                }            
            }
            
            // continue processing
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
