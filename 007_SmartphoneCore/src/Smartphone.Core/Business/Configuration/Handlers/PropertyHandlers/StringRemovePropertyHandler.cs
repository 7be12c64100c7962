/*
 * Removes every occurrence of one property's text from another property's text, trims spaces from
 * both ends of the result and writes it to the update source.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class StringRemovePropertyHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        public string RemoveProperty { get; set;  }
        
        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Grab value to remove.
            var val = context.GetProperty(RemoveProperty, ContextSource, false);
            if (val != null)
            {
                // A missing or empty current value stores an empty string; a null remove value
                // changes nothing.
                string removeVal = string.Empty;
                string valToRemove = val.ToString();
                // Grab current value.
                var cval = context.GetProperty(PropertyName, ContextSource, false);
                if (cval != null && !string.IsNullOrEmpty(cval.ToString()))
                {
                    // Inner spacing is not collapsed: removing "blue" from "red blue green" gives
                    // "red  green" with two spaces. An empty remove value makes String.Replace
                    // throw.
                    removeVal = cval.ToString().Replace(valToRemove, string.Empty);
                    removeVal = removeVal.Trim(new char[] { ' ' });
                }

                // Update property.
                context.UpdateBag(UpdateSource, PropertyName, removeVal, false, false);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }

    }
}
