/*
 * Base for computing a JSON value from a record, with the name of the property that receives the
 * result.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json
{
    public abstract class JsonCalculation
    {
        public string DestinationProperty { get; set; }
        public abstract JToken Calculate(JToken record, EvaluationContext context);
    }
}
