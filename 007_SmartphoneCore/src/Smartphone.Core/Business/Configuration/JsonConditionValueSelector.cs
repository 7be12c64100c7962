/*
 * Holds an abstract value-generator base and a selector that reads and writes values in a Json.NET
 * token. Lookups go by plain property name, by JSONPath when the name contains "$" or ".", or by
 * an array of path steps. Failed lookups return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration
{
    public abstract class ValueGenerator : IValueGenerator
    {
        public abstract object GetValue(EvaluationContext context);

        /// <summary>
        /// The default for generators with no inputs is to report no dependency properties.
        /// </summary>
        public virtual IEnumerable<string> GetDependencyProperties()
        {
            return Enumerable.Empty<string>();
        }
    }

    public class JObjectConditionValueSelector : IConditionValueSelector
    {
        JToken _token;

        public JToken Token => _token;
        /// <summary>
        /// The existing argument is ignored; the result is the wrapped token when it is a JObject,
        /// otherwise null.
        /// </summary>
        public JObject GetEntity(JObject existing) => _token as JObject;

        public object GetProperty(string propertyName, bool copy = false)
        {
            var o = this[propertyName];
            // With copy set, JToken results are deep-cloned, so the caller can change them without
            // touching the wrapped token.
            if (copy && o is JToken jo)
            {
                return jo.DeepClone();
            }
            return o;
        }

        public JObjectConditionValueSelector(JToken token)
        {
            _token = token;
        }

        public DateTime GetDateTime(string propertyName)
        {
            // Follows the same rule as the indexer: "$" or "." means a JSONPath query, and
            // anything else is a direct child name.
            if (propertyName.Contains("$") || propertyName.Contains("."))
            {
                return _token.SelectToken(propertyName).Value<DateTime>();
            }

            return _token.Value<DateTime>(propertyName);
        }

        public object this[string propertyName]
        {
            get
            {
                try
                {
                    // A token with no children and a null or empty string value, such as a JSON
                    // null, has nothing to select from.
                    if (!_token.HasValues && string.IsNullOrEmpty(_token.Value<string>()))
                    {
                        // this happens if primitive with no value
                        return null;
                    }

                    if (string.IsNullOrEmpty(propertyName))
                    {
                        return _token.Value<string>();
                    }

                    if (propertyName.Contains("$") || propertyName.Contains("."))
                    {
                        if (propertyName.Contains("[*]"))
                        {
                            // A wildcard query can match many tokens, so they are gathered into
                            // one new JArray; "$.items[*].id" on {"items":[{"id":1},{"id":2}]}
                            // gives [1,2].
                            var results = _token.SelectTokens(propertyName).ToArray();
                            return new JArray(results);
                        }

                        var value = _token.SelectToken(propertyName);
                        return value;
                    }
                    // go a level deeper and check it's sub values
                    return _token.Value<object>(propertyName);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                _token[propertyName] =  value != null ? JToken.FromObject(value) : null;
            }
        }

        public object this[object[] pathParts]
        {
            get
            {
                // Walks one step per part: a string picks a JObject property, an in-range int
                // picks a JArray element, and a Func maps the current token. Anything else makes
                // the result null and ends the walk. For ["items", 1] on {"items":[10,20]} the
                // result is 20, while ["items", 5] gives null.
                var current = _token;
                if (pathParts != null && pathParts.Length > 0)
                {
                    for (int i = 0; current != null && i < pathParts.Length; ++i)
                    {
                        if (current is JObject currentObject && pathParts[i] is string part)
                        {
                            current = currentObject[part];
                        }
                        else if (current is JArray currentArray && pathParts[i] is int index && index >= 0 && index < currentArray.Count)
                        {
                            current = currentArray[index];
                        }
                        else if (pathParts[i] is Func<JToken, JToken> func)
                        {
                            current = func(current);
                        }
                        else
                        {
                            current = null;
                        }
                    }
                }

                // A JSON null token is reported as a C# null, and null or empty pathParts return
                // the wrapped token itself.
                if (current != null && current.Type != JTokenType.Null)
                {
                    return current;
                }

                return null;

            }
        }
    }
}
