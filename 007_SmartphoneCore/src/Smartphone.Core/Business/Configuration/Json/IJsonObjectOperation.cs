/*
 * Handles data passed as a string, with an optional context source that defaults to null.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json
{
    public interface IJsonObjectOperation
    {
        void Handle(string data, EvaluationContext context, EvaluationContextSource? source = null);
    }
}
