/*
 * Reads a named property from a context source that GetSourceForItem picks from Source and
 * RetrievePropertyFromCurrentItem. When Path is set and the value is a JSON object, a ParsedJPath
 * narrows it: selected objects are returned as is and other tokens as strings.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    using Newtonsoft.Json.Linq;
    using Smartphone.Core.Business.Configuration.Json;
    using Smartphone.Core.Business.DynamicForms;

    public class BaggedPropertyGenerator : PropertyGenerator
    {
        /// <summary>
        /// Built from Path on first use and reused afterwards, so changing Path after the first
        /// call has no effect.
        /// </summary>
        private ParsedJPath _jPath;

        public string PropertyName { get; set; }
        public string Path { get; set; }
        public bool RetrievePropertyFromCurrentItem { get; set; }
        public EvaluationContextSource? Source { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            // With no property name there is nothing to look up, so null is returned.
            if (string.IsNullOrEmpty(PropertyName))
            {
                return null;
            }

            var source = context.GetSourceForItem(Source, RetrievePropertyFromCurrentItem);
            var result = context.GetProperty(PropertyName, source);

            if (result != null && !string.IsNullOrEmpty(Path))
            {
                if (result is Newtonsoft.Json.Linq.JObject jobj)
                {
                    if (_jPath == null)
                    {
                        _jPath = new ParsedJPath(Path);
                    }

                    result = _jPath.GetValue(jobj);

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
