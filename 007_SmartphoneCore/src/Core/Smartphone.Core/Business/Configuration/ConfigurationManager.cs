/*
 * Reads configuration values out of a JObject by path and serves localized messages, labels and
 * light-view field lists by key. ParseObject turns a single matching token into T and returns null
 * on a miss or any error. ParseCollection gathers every match, and ParseDictionary reads one
 * token. The string getters fall back to a one-entry list with LCID "*" built from the default
 * string tables when their lookup is null or lacks the key. GetLightViewFields has no default
 * table and returns null instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration
{
    public partial class ConfigurationManager : IConfigurationManager
    {
        private static readonly object syncObject = new object();
        private static object _propertySync = new object();
        private T ParseObject<T>(JObject source, string path) where T : class
        {
            try
            {
                // Json.NET's SelectToken returns null when nothing matches and throws when the
                // path matches several tokens; the catch below turns that throw into null.
                var foundToken = source.SelectToken(path);

                if (foundToken == null)
                {
                    return (T)null;
                }

                // The token is written back to JSON text, then deserialized into T.
                return foundToken.ToString().DeserializeJsonString<T>();
            }
            catch (Exception)
            {
                // Any failure, such as bad JSON or an ambiguous path, yields null rather than an
                // exception reaching the caller.
                return (T)null;
            }
        }

        private List<T> ParseCollection<T>(JObject source, string path)
        {
            var collection = new List<T>();

            // Zero matches leave the list empty, so the result is never null.
            foreach (var token in source.SelectTokens(path))
            {
                // TypeNameHandling.All honours "$type" metadata, so concrete subtypes named in the
                // JSON are created; ignored null and default values leave members at their own
                // defaults.
                var parsedItem = JsonConvert.DeserializeObject<T>(token.ToString(), new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });

                // JSON null items are dropped, so the list can hold fewer items than there were
                // matches.
                if (parsedItem != null)
                {
                    collection.Add(parsedItem);
                }
            }

            return collection;
        }

        private T ParseDictionary<T>(JObject source, string path)
        {
            // Unlike ParseObject this is not wrapped in try, so a path matching several tokens or
            // bad JSON throws to the caller.
            var foundToken = source.SelectToken(path);

            if (foundToken != null)
            {
                var dict = JsonConvert.DeserializeObject<T>(foundToken.ToString(), new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });

                if (dict != null)
                {
                    return dict;
                }
            }

            // A missing token gives default(T), which is null for reference types.
            return default(T);
        }

        public List<DynamicControlMessage> GetMessages(SystemStringType type)
        {
            // The fallback list is built anew on each call, while a found list is returned as
            // stored, so a caller's changes to it reach the stored list.
            if (SystemMessages == null || !SystemMessages.TryGetValue(type, out var messagesList))
            { 
                var tuple = SystemDefaultStrings.Messages[type];

                // Item1 becomes the caption and Item2 the message text.
                return new List<DynamicControlMessage> { new DynamicControlMessage { LCID = "*", Caption = tuple.Item1, Message = tuple.Item2 } };
            }

            return messagesList;
        }

        public List<DynamicControlLabel> GetLabels(SystemStringType type)
        {
            if (SystemStrings == null || !SystemStrings.TryGetValue(type, out var messagesList))
            {
                var tuple = SystemDefaultStrings.Labels[type];

                return new List<DynamicControlLabel> { new DynamicControlLabel { LCID = "*", LabelText = tuple } };
            }

            return messagesList;
        }

        public List<DynamicControlMessage> GetAppMessages(string appStringType)
        {
            if (AppMessages == null || !AppMessages.TryGetValue(appStringType, out var messagesList))
            {
                var tuple = AppDefaultStrings.Messages[appStringType];

                return new List<DynamicControlMessage> { new DynamicControlMessage { LCID = "*", Caption = tuple.Item1, Message = tuple.Item2 } };
            }

            return messagesList;
        }

        public List<string> GetLightViewFields(string entityName)
        {
            if (LightViewFields == null || !LightViewFields.TryGetValue(entityName, out var fields))
            {
                // Callers must handle null here, since no default field list exists.
                return null;
            }

            return fields;
        }

        public List<DynamicControlLabel> GetAppLabels(string appStringType)
        {
            // Same fallback as GetLabels, but keyed by a string instead of SystemStringType.
            if (AppStrings == null || !AppStrings.TryGetValue(appStringType, out var messagesList))
            {
                var tuple = AppDefaultStrings.Labels[appStringType];

                return new List<DynamicControlLabel> { new DynamicControlLabel { LCID = "*", LabelText = tuple } };
            }

            return messagesList;
        }
    }
}
