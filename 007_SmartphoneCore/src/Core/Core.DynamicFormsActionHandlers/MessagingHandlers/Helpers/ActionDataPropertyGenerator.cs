/*
 * Reads a named value from the action data. When Path is set and that value is a JSON object,
 * SelectToken narrows it: a selected object is returned as is, and any other selected token is
 * returned as a string.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    using Newtonsoft.Json.Linq;
    using Smartphone.Core.Business.DynamicForms;

    public class ActionDataPropertyGenerator : PropertyGenerator
    {
        public string PropertyName { get; set; }
        public string Path { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            var result = context.GetProperty(PropertyName, EvaluationContextSource.ActionData);

            if (result != null && !string.IsNullOrEmpty(Path))
            {
                // Values that are not JObjects, such as plain strings, skip the path and are
                // returned unchanged.
                if (result is Newtonsoft.Json.Linq.JObject jobj)
                {
                    result = jobj.SelectToken(Path);

                    if (result != null && !(result is Newtonsoft.Json.Linq.JObject))
                    {
                        result = ((Newtonsoft.Json.Linq.JToken)result).Value<string>();
                    }
                }
            }

            return result;
        }
    }
}
