/*
 * Selects the token at Path under the given token and returns it as a JToken, or as its string
 * form when ConvertToString is set. A path that matches nothing returns null either way.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class JsonSelectPropertyOperation : IJsonPropertyOperation
    {
        public string Path
        {
            get;
            set;
        }

        public string SubToken
        {
            get;
            set;
        }

        public bool ConvertToString
        {
            get;
            set;
        }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            var prop = obj.SelectToken(this.Path);

            if (prop != null && this.ConvertToString)
            {
                // ToString() on an object or array gives indented JSON text; on a string value it
                // gives the bare text.
                return prop.ToString();
            }

            return prop;
        }
    }
}
