/*
 * Appends one property's text to another's with a single space between them, reading both from the
 * context source and writing the result to the update source.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class StringAppendPropertyHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        public string AppendProperty { get; set;  }
        
        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Grab value to append.
            var val = context.GetProperty(AppendProperty, ContextSource, false);
            if (val != null)
            {
                string appendVal = string.Empty;
                // Grab current value.
                var cval = context.GetProperty(PropertyName, ContextSource, false);
                // An empty or missing current value takes the appended text alone: "red" plus
                // "blue" gives "red blue", but empty plus "blue" gives "blue". A null append value
                // changes nothing.
                if (cval != null && !string.IsNullOrEmpty(cval.ToString()))
                {
                    appendVal = $"{cval} {val}";
                }
                else
                    appendVal = val.ToString();

                // Update property.
                context.UpdateBag(UpdateSource, PropertyName, appendVal, false, false);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }

    }
}
