/*
 * Evaluates a JSON path against a named JObject from the context or, when no object name is set,
 * against the context's current item, optionally returning the result as a string. The ParsedJPath
 * is built from Path on the first call and reused for later calls.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    using Smartphone.Core.Business.Configuration.Json;
    using Smartphone.Core.Business.DynamicForms;

    public class SelectTokenPropertyGenerator : PropertyGenerator
    {
        private ParsedJPath _jPath;
        public string ObjectName { get; set; }
        public string Path { get; set; }
        public bool ConvertToString { get; set; }
        public EvaluationContextSource? Source { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            if (_jPath == null)
            {
                _jPath = new ParsedJPath(Path);
            }

            if (!string.IsNullOrEmpty(ObjectName))
            {
                // Source defaults to Parameter. A value that is missing or not a JObject gives
                // null.
                var obj = context.GetProperty(ObjectName, Source ?? EvaluationContextSource.Parameter) as Newtonsoft.Json.Linq.JObject;

                if (obj != null)
                {
                    var result = _jPath.GetValue(obj, true);

                    // When the path selects an array and an array comes back, it is returned as a
                    // JArray even if ConvertToString is set.
                    if (_jPath.IsArraySelector && result is Newtonsoft.Json.Linq.JArray)
                    {
                        return result;
                    }

                    return ConvertToString ? result?.ToString() : result;
                }

                return null;
            }
            
            {
                var result = _jPath.GetValue(context.CurrentItem, true);

                if (result != null && ConvertToString)
                {
                    return result.ToString();
                }

                return result;
            }
        }
    }
}
