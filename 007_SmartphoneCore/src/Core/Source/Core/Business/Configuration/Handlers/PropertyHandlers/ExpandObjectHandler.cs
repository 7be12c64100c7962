using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Copies properties of a JSON object, or of one element of a JSON array, into the bag.
    /// </summary>
    public class ExpandObjectHandler : SharedActionHandler
    {
        public ExpandObjectHandler()
        {
            ExpandProperties = new List<Tuple<string, string>>();
        }

        /// <summary>
        /// The property to fetch json from.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Use this condition to determine if we want to update the property bag
        /// </summary>
        public ICondition ArraySelectCondition { get; set; }

        /// <summary>
        /// Defines the properties to pull into the property bag.
        /// Item1 = Name of property in the JSON
        /// Item2 = Name of property in the bag
        /// </summary>
        public List<Tuple<string, string>> ExpandProperties { get; set; }

        /// <summary>
        /// Flag to indicate if ALL properties should be pulled into the property bag
        /// </summary>
        public bool ExpandAll { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var prop = context.GetProperty(PropertyName, ContextSource);
            // Returns false for a missing value and for anything that is neither an object nor an
            // array.
            if (prop == null) return Task.FromResult(false);

            JObject obj = prop as JObject;
            if (obj == null)
            {
                var array = prop as JArray;
                if (array == null) return Task.FromResult(false);

                if (ArraySelectCondition == null)
                {
                    // The first element is used even if it is not an object. In that case the
                    // handler returns false, even when later elements are objects.
                    obj = array.FirstOrDefault() as JObject;
                }
                else
                {
                    // Pick the first that matches the array select condition
                    obj = array.FirstOrDefault(a => context.Evaluate(ArraySelectCondition, a)) as JObject;
                }
                if (obj == null) return Task.FromResult(false);
            }


            // ExpandAll ignores ExpandProperties. Arrays and objects stay tokens, other values
            // become strings, and a JSON null writes null.
            if (ExpandAll)
            {
                foreach (var child in obj.Children())
                {
                    var jp = child as JProperty;
                    if (jp != null)
                    {
                        object value;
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
                            value = v.Value<string>();
                        }

                        context.UpdateBag(UpdateSource, jp.Name, value);
                    }
                }
            }
            else
            {
                foreach (var prop2Expand in ExpandProperties)
                {
                    // A key missing from the object writes null under the bag name.
                    var val = obj.Value<object>(prop2Expand.Item1);
                    context.UpdateBag(UpdateSource, prop2Expand.Item2, val);
                }
            }

            // Returns true even when ExpandProperties is empty.
            return Task.FromResult(true);
        }
    }
}
