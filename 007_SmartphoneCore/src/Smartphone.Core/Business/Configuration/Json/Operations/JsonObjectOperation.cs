/*
 * Builds or refreshes one keyed JSON object inside a JArray kept in the process property bag.
 * Handle finds the list and any existing item whose key property equals the data string. It then
 * assembles a new object from a cloned source object, context values, defaults, generated message
 * values and the old item's leftover values. After that it adds conditional, loaded and
 * item-generated properties, in that order, so later steps overwrite earlier ones. The result
 * replaces the old item in place or is appended; the bag is then notified or updated, and the item
 * may be stored under a result name and saved through the database service.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.Configuration.Util;
    using Smartphone.Core.Business.DynamicForms;
    using Smartphone.Core.DAL;
    using Smartphone.Core.Framework;

    using Newtonsoft.Json.Linq;

    public class JsonObjectOperation : IJsonObjectOperation
    {
        public JsonObjectOperation()
        {
            this.OtherProperties = new List<Tuple<string, string, string>>();
            this.DefaultProperties = new List<Tuple<string, object>>();
            this.GeneratedProperties = new List<Tuple<string, GeneratedPropertyType>>();
            this.ConditionalProperties = new List<ConditionalPropertyDefinition>();
            this.LoadedProperties = new List<Tuple<string, IPropertyGenerator, bool>>();
            this.ItemProperties = new List<Tuple<string, IPropertyGenerator>>();
        }

        public string ItemResultProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Each tuple is a context property name, an optional JSON path inside that value, and the
        /// target property name on the new item.
        /// </summary>
        public List<Tuple<string, string, string>> OtherProperties
        {
            get;
            set;
        }

        public List<Tuple<string, object>> DefaultProperties
        {
            get;
            set;
        }

        public List<Tuple<string, GeneratedPropertyType>> GeneratedProperties
        {
            get;
            set;
        }

        public string ListProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Each tuple is a target name, a generator and an overwrite flag. When the flag is false,
        /// the generator runs only if the new item has no such property yet.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator, bool>> LoadedProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Each tuple is a target name and a generator. The generator is evaluated without a source
        /// override and always overwrites the target.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> ItemProperties
        {
            get;
            set;
        }

        public List<ConditionalPropertyDefinition> ConditionalProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the property whose string value identifies an item in the list. It is compared
        /// against the data argument and is always rewritten with it.
        /// </summary>
        public string ListKeyPropertyName
        {
            get;
            set;
        }

        public string SourceObjectPropertyName
        {
            get;
            set;
        }

        public PersistenceInfo PersistenceInfo
        {
            get;
            set;
        }

        public void Handle(string data, EvaluationContext context, EvaluationContextSource? source = null)
        {
            var updating = true;
            JToken currentItem = null;
            JArray list;

            // Only an existing JArray under ListProperty is reused. A missing value, or one of any
            // other type, starts a fresh list and marks this call as a creation rather than an
            // update.
            if (context.CurrentProcess.PropertyBag.TryGetValue(this.ListProperty, out var existingList) && existingList is JArray)
            {
                list = (JArray)existingList;
                // Only the first item whose key equals data is refreshed; later duplicates are
                // left as they are.
                currentItem = list.FirstOrDefault(i => i.Value<string>(this.ListKeyPropertyName) == data);
            }
            else
            {
                list = new JArray();
                updating = false;
            }

            var newItem = new JObject();
            if (!string.IsNullOrEmpty(this.SourceObjectPropertyName))
            {
                var sourceObj = context.GetProperty(this.SourceObjectPropertyName) as JObject;
                if (sourceObj != null)
                {
                    // Deep-cloning keeps later assignments to newItem from changing the object
                    // held by the context.
                    if (sourceObj.DeepClone() is JObject deObj)
                    {
                        newItem = deObj;
                    }
                }
            }

            foreach (var item in this.OtherProperties)
            {
                var val = context.GetProperty(item.Item1);
                if (val != null)
                {
                    string propertyValue = null;
                    // With an empty path the whole value's ToString() is stored. With path "a.b"
                    // and a JObject value, the token at a.b is stored as a string. A non-JObject
                    // value combined with a path stores a JSON null.
                    if (string.IsNullOrEmpty(item.Item2))
                    {
                        propertyValue = val.ToString();
                    }
                    else if (val is JObject sourceObj)
                    {
                        propertyValue = sourceObj.SelectToken(item.Item2)?.Value<string>();
                    }

                    newItem[item.Item3] = new JValue(propertyValue);
                }
            }

            // Defaults are written after the copied values, so they replace any same-named
            // property from the source object or OtherProperties.
            foreach (var item in this.DefaultProperties)
            {
                newItem[item.Item1] = new JValue(item.Item2);
            }

            foreach (var item in this.GeneratedProperties)
            {
                newItem[item.Item1] = new JValue(context.GetValue(new GeneratedMessagePropertyGenerator { PropertyType = item.Item2 }));
            }

            // The key is written after all earlier steps, so it always equals data whatever the
            // source object or defaults held.
            newItem[this.ListKeyPropertyName] = new JValue(data);

            if (currentItem != null)
            {
                // The old item's values that this pass does not set are carried over, so those
                // fields survive the update. Array-valued properties of the old item are not
                // carried over.
                foreach (var prop in currentItem.Values().Where(v => !(v is JArray)))
                {
                    var newPropName = ((JProperty)prop.Parent).Name;
                    if (!newItem.TryGetValue(newPropName, out var existingProp))
                    {
                        newItem.Add(newPropName, prop);
                    }
                }
            }

            // evaluate conditional properties once for current item, so we can use them in other generators (e.g. loaded)
            using (context.WithCurrentItem(newItem))
            {
                foreach (var condProp in this.ConditionalProperties)
                {
                    // When the condition is false and no FalseGenerator is set, the property
                    // becomes a JSON null. Both generators use the current token as source unless
                    // the caller passed a source.
                    object condVal = context.Evaluate(condProp.Condition, null, EvaluationContextSource.CurrentToken) ? context.GetValue(condProp.TrueGenerator, source: source ?? EvaluationContextSource.CurrentToken) : (condProp.FalseGenerator != null ? context.GetValue(condProp.FalseGenerator, source: source ?? EvaluationContextSource.CurrentToken) : null);
                    newItem[condProp.PropertyName] = condVal == null ? null : JToken.FromObject(condVal);
                }
            }

            foreach (var item in this.LoadedProperties)
            {
                // For example, with the flag false and the property already set by a conditional
                // step, the generator is skipped and the conditional value stays.
                if (item.Item3 || newItem[item.Item1] == null)
                {
                    object propVal = context.GetValue(item.Item2, source: source ?? EvaluationContextSource.CurrentToken);
                    newItem[item.Item1] = propVal == null ? null : JToken.FromObject(propVal);
                }
            }

            foreach (var item in this.ItemProperties)
            {
                object propVal = context.GetValue(item.Item2);
                newItem[item.Item1] = propVal == null ? null : JToken.FromObject(propVal);
            }

            // Replacing in place keeps the item's position in the list; new keys are added at the
            // end.
            if (currentItem != null)
            {
                currentItem.Replace(newItem);
            }
            else
            {
                list.Add(newItem);
            }

            // this will silently do nothing if it doesn't yet exist, but if it's already there we want to have this.ListProperty update
            if (updating)
            {
                context.CurrentProcess.PropertyBag.NotifyPropertyChange(this.ListProperty);
            }
            else
            {
                // A new list, or one that takes the place of a non-array value, is written into
                // the bag through the context.
                context.UpdateBag(EvaluationContextSource.PropertyBag, this.ListProperty, list);
            }

            if (!string.IsNullOrEmpty(this.ItemResultProperty))
            {
                // The finished object is also stored by name, so it can be read without searching
                // the list.
                context.UpdateBag(EvaluationContextSource.PropertyBag, this.ItemResultProperty, newItem);
            }

            if (this.PersistenceInfo != null)
            {
                var db = ServiceRegistry.RequestService<IDatabase>();
                // Blocks on the asynchronous save until it completes.
                var result = db.SaveJson(this.PersistenceInfo, newItem).Result;
            }
        }
    }

    /// <summary>
    /// Describes one conditional property: the name to write, the condition checked against the
    /// item being built, the generator used when the condition is true, and an optional generator
    /// used when it is false.
    /// </summary>
    public class ConditionalPropertyDefinition
    {
        public string PropertyName
        {
            get;
            set;
        }

        public ICondition Condition
        {
            get;
            set;
        }

        public IPropertyGenerator TrueGenerator
        {
            get;
            set;
        }

        public IPropertyGenerator FalseGenerator
        {
            get;
            set;
        }
    }
}
