/*
 * Reads a custom-data property of the token, given either as embedded JSON text or as an object,
 * and returns the token at Path inside it, or null.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;
    using Smartphone.Core.Framework;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class JsonSelectCustomDataPropertyOperation : IJsonPropertyOperation
    {
        public string CustomDataPropertyName
        {
            get;
            set;
        }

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

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            var prop = obj[this.CustomDataPropertyName];
            if (prop is JValue)
            {
                try
                {
                    // A value token is parsed as JSON. A parse failure is swallowed and leaves the
                    // original value, which then fails the JObject check and yields null.
                    prop = JObjectExtensions.ParseJsonIgnoreLineInfo(prop.ToString());
                }
                catch
                {
                }
            }
            else
            {
                // A missing property, or any non-value token that is not an object (an array, for
                // instance), becomes null here.
                prop = prop as JObject;
            }

            if (prop is JObject)
            {
                return (prop as JObject).SelectToken(this.Path);
            }

            return null;
        }
    }
}
