/*
 * Maps a JSON token to a string by walking an ordered list of conversions. The first conversion
 * whose condition the context evaluates as true decides the result, either by reading a path from
 * the token or by returning a fixed string.
 */
using System;
using System.Collections.Generic;

using Smartphone.Core.Business.DynamicForms;

using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    public class JsonConvertPropertyOperation : IJsonPropertyOperation
    {
        public JsonConvertPropertyOperation()
        {
            this.Conversions = new List<Tuple<ICondition, string, string>>();
        }

        public string SubToken
        {
            get;
            set;
        }

        /// <summary>
        /// Each tuple is a condition, a JSON path to select and a fixed value. A non-empty path is
        /// used in preference to the fixed value.
        /// </summary>
        public List<Tuple<ICondition, string, string>> Conversions
        {
            get;
            set;
        }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            foreach (var item in this.Conversions)
            {
                if (context.Evaluate(item.Item1, obj))
                { // matching condition
                    if (!string.IsNullOrEmpty(item.Item2))
                    { // select property
                        var token = obj.SelectToken(item.Item2);
                        // A path that matches nothing gives an empty string, not null.
                        return token == null ? string.Empty : token.Value<string>();
                    }
                    else
                    { // set property
                        return item.Item3;
                    }
                }
            }

            // An empty list, or no matching condition, also gives an empty string.
            return string.Empty;
        }
    }
}
