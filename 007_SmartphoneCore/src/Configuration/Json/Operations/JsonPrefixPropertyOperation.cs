/*
 * Property operation that builds text from a fixed prefix and the token found at Path in the
 * record.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    public class JsonPrefixPropertyOperation : IJsonPropertyOperation
    {
        public string PrefixText { get; set; }
        public string Path { get; set; }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            var token = obj.SelectToken(Path);

            // A found token is appended after a space, so prefix "Qty" and value 5 give "Qty 5";
            // with no match only the prefix is returned.
            if (token != null)
            {
                return $"{PrefixText} {token}";
            }

            return PrefixText;
        }

        public string SubToken { get; set; }
    }
}
