/*
 * Like an object expander, but accepts any JSON token. An object has each top-level property
 * written to the bag under its own name. Any other token, such as an array or a single value, is
 * stored whole under ResultProperty. Values that are not tokens are parsed from their ToString
 * text, and a parse failure returns false.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class ExpandTokenHandler : SharedActionHandler
    {
        public string PropertyName { get; set; }
        public string ResultProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var prop = context.GetProperty(PropertyName, ContextSource);
            // A missing property counts as success with no change.
            if (prop == null) return Task.FromResult<bool>(true);

            JToken obj;
            if (!(prop is JToken))
            {
                // Try to deserialize as a JSON object for names / strings
                try
                {
                  // Text such as [1,2] becomes an array and 42 becomes a number token. Text that
                  // is not JSON, such as abc, throws and leads to false.
                  obj = JToken.Parse(prop.ToString(), new JsonLoadSettings { LineInfoHandling = LineInfoHandling.Ignore });
                }
                catch (Exception)
                {
                    return Task.FromResult(false);
                }
            }
            else
            {
                // An existing token is used directly without copying.
                obj = prop as JToken;
            }

            if (obj is JObject)
            {
                foreach (var child in obj.Children())
                {
                    var jp = child as JProperty;
                    if (jp != null)
                    {
                        object value = null;
                        var v = jp.Value;
                        if (v.Type == JTokenType.Array)
                        {
                            value = v.Value<JArray>();
                        }
                        else if (v.Type == JTokenType.Object)
                        {
                            value = v.Value<JObject>();
                        }
                        else
                        {
                            // Scalar property values are stored as strings, matching the other
                            // expand handlers.
                            value = v.Value<string>();
                        }

                        context.UpdateBag(UpdateSource, jp.Name, value);
                    }
                }
            }
            else
            {
                // Whatever ResultProperty holds, including null, is passed to UpdateBag; objects
                // never reach this branch.
                context.UpdateBag(UpdateSource, ResultProperty, obj);
            }

            return Task.FromResult<bool>(true);
        }
    }
}
