/*
 * Wraps Newtonsoft.Json serialization with one shared settings object and prunes null values from
 * JSON trees. RemoveEmptyChildren recurses through objects and arrays, building new containers
 * that keep only the children IsEmpty does not flag.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Formatting = Newtonsoft.Json.Formatting;

namespace Smartphone.Core.Framework
{
    public static class JsonConvertExtensions
    {
        public static T DeserializeJsonString<T>(this string jsonString) where T:class
        {
            return JsonConvert.DeserializeObject<T>(jsonString, Serializersettings);
        }

        public static string SerializeToJsonString<T>(this T obj) where T : class
        {
            return JsonConvert.SerializeObject(obj, Serializersettings);
        }

        /// <summary>
        /// Auto writes $type only where the runtime and declared types differ. Nulls and default
        /// values such as 0 or false are left out of the output.
        /// </summary>
        private static readonly JsonSerializerSettings Serializersettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore};
        
        public static JToken RemoveEmptyChildren(JToken token)
        {
            if(token.Type == JTokenType.Object)
            {
                var copy = new JObject();
                foreach (JProperty prop in token.Children<JProperty>())
                {
                    JToken child = prop.Value;
                    if (child.HasValues)
                    {
                        child = RemoveEmptyChildren(child);
                    }

                    if (!JsonConvertExtensions.IsEmpty(child))
                    {
                        copy.Add(prop.Name, child);
                    }
                }
                // A fully pruned object becomes null and its parent drops it: {"a":{"b":null}}
                // gives null. An object that is already empty, {}, is never recursed into and is
                // kept.
                if (copy.Type == JTokenType.Object && !copy.HasValues)
                {
                    return null;
                }
                return copy;
            }
            if (token.Type == JTokenType.Array)
            {
                var copy = new JArray();
                foreach (var child in token.Children())
                {
                    var childCopy = child;
                    if (childCopy.HasValues)
                    {
                        childCopy = RemoveEmptyChildren(childCopy);
                    }

                    if (!JsonConvertExtensions.IsEmpty(childCopy))
                    {
                        copy.Add(childCopy);
                    }
                }
                // Arrays are never turned into null, so [null] becomes [].
                return copy;
            }
            return token;
        }

        /// <summary>
        /// Empty strings and empty containers do not count as empty here.
        /// </summary>
        public static bool IsEmpty(JToken token)
        {
            return (token == null) ||
                   (token.Type == JTokenType.Null);
        }
    }
}
