/*
 * Splits a string property on a single separator character, a space by default, and stores the
 * parts as a JArray under ResultProperty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class SplitStringHandler : DynamicFormActionHandler
    {
        public SplitStringHandler()
            : base()
        {
            Separator = ' ';
        }

        public char Separator { get; set; }
        public string SourceProperty { get; set; }
        public string ResultProperty { get; set; }
        public bool RemoveEmpty { get; set; }
        
        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var val = context.GetProperty(SourceProperty, ContextSource, false);
            if (val != null)
            {
                string[] splitVals = val.ToString().Split(new char[] { Separator });
                // A value with no separator produces one part and leaves ResultProperty unchanged.
                // The count is checked before empty parts are filtered: "a " splits into ["a",""],
                // passes the check, and with RemoveEmpty stores ["a"]. Likewise "a  b" stores
                // ["a","","b"] unless RemoveEmpty drops the empty middle part.
                if (splitVals.Length > 1)
                {
                    context.UpdateBag(UpdateSource, ResultProperty, new JArray(splitVals.Where(r => !RemoveEmpty || !string.IsNullOrEmpty(r))), false, false);
                }
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
