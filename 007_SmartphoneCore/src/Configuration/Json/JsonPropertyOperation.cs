/*
 * Extension helpers that write a value into a JSON object as a token converted with
 * JToken.FromObject.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json
{
    public static class JsonPropertyOperationHelpers
    {
        public static void UpdateProperty(this IJsonPropertyOperation operation,
            JToken item,
            string name,
            object value)
        {
            // When SubToken is set, the write goes to the token that path selects inside item
            // rather than to item itself.
            if (!string.IsNullOrEmpty(operation.SubToken))
            {
                item = item.SelectToken(operation.SubToken);
            }

            // The specified child path doesn't exist, so return the original object.
            if (item == null) return;

            // Item is cast to JObject, so the target must be an object; an existing property is
            // replaced and a missing one is added.
            if (item[name] == null)
            {
                ((JObject)item).Add(name, JToken.FromObject(value));
            }
            else
            {
                ((JObject)item)[name] = JToken.FromObject(value);
            }
        }

        public static void SetProperty(this JObject val, string name, object value)
        {
            val[name] = JToken.FromObject(value);
        }
    }
}
