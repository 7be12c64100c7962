/*
 * Produces a replacement value by having the evaluation context run PropertyGenerator. Any
 * non-null result is converted to a JSON token, and the record argument is not read.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration.Json.Calculations
{
    public class UpdateValueJsonCalculation : JsonCalculation
    {
        public IPropertyGenerator PropertyGenerator { get; set; }

        public override JToken Calculate(JToken record, EvaluationContext context)
        {
            object updatedValue = context.GetValue(this.PropertyGenerator);
            if (updatedValue != null)
            {
                return JToken.FromObject(updatedValue);
            }
            return null;
        }
    }
}
