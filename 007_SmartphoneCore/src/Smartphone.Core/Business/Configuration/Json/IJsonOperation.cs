/*
 * Acts on a JSON token with the evaluation context and returns nothing.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json
{
    public interface IJsonOperation
    {
        void Operate(JToken obj, EvaluationContext context);
    }
}
