/*
 * Builds message property values from an EvaluationContext. Generators return plain objects such
 * as counts, maxima, arrays or JSON strings, and selectors return JTokens. Most classes read a
 * named property through context.GetProperty with an EvaluationContextSource, falling back to Item
 * when Source is unset. They then either aggregate over a JArray or assemble a JObject or JArray
 * from several lookups. The bagged and switch selectors read from CurrentToken instead of Item
 * whenever context.OverrideItem is set. Several classes hold nested IPropertyGenerator instances
 * and run them through context.GetValue, so one configured generator can be built from others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    /// <summary>
    /// Adds only the MessagePropertyName required by IMessagePropertyGenerator; producing the value
    /// is left to SelectTokenPropertyGenerator.
    /// </summary>
    public class SelectTokenMessagePropertyGenerator : SelectTokenPropertyGenerator, IMessagePropertyGenerator
    {
        public string MessagePropertyName { get; set; }
    }

    /// <summary>
    /// Adds only MessagePropertyName on top of the inherited BaggedPropertyGenerator behaviour.
    /// </summary>
    public class BaggedMessagePropertyGenerator : BaggedPropertyGenerator, IMessagePropertyGenerator
    {
        public string MessagePropertyName { get; set; }
    }

    /// <summary>
    /// Adds only MessagePropertyName on top of the inherited FormattedPropertyGenerator behaviour.
    /// </summary>
    public class FormattedMessagePropertyGenerator : FormattedPropertyGenerator, IMessagePropertyGenerator
    {
        public string MessagePropertyName { get; set; }
    }

    /// <summary>
    /// Implements IDynamicMessagePropertyGenerator rather than IMessagePropertyGenerator, so it
    /// carries no fixed MessagePropertyName string.
    /// </summary>
    public class BaggedDynamicMessagePropertyGenerator : BaggedPropertyGenerator, IDynamicMessagePropertyGenerator
    {
        /// <summary>
        /// Generator to determine the message property name.
        /// </summary>
        public IPropertyGenerator MessagePropertyNameGenerator { get; set; }
    }

    public class ListCountPropertyGenerator : PropertyGenerator
    {
        public string CollectionPropertyName { get; set; }
        public ICondition Condition { get; set; }
        public string GroupProperty { get; set; }
        public int ManualAdjustment { get; set; }
        public EvaluationContextSource? Source { get; set; }

        /// <summary>
        /// Counts the array elements that pass Condition, where a null Condition keeps every
        /// element. When GroupProperty is set, it counts distinct group values instead, and
        /// ManualAdjustment is added in every path. Example: three items with group values A, A and
        /// B, no condition and an adjustment of 1 give 2 + 1 = 3.
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            // The "as JArray" cast yields null both when the property is absent and when it is not
            // an array.
            var collection = context.GetProperty(CollectionPropertyName, Source ?? EvaluationContextSource.Item) as JArray;

            if (collection != null)
            {
                if (!string.IsNullOrEmpty(GroupProperty))
                {
                    // IF condition not null, apply condition and count group by
                    return (collection.Where(c => Condition == null || context.Evaluate(Condition, c))
                                     .GroupBy(c => c.Value<object>(GroupProperty))).Count() + ManualAdjustment;
                }

                return collection.Where(c => Condition == null || context.Evaluate(Condition, c)).Count() +
                       ManualAdjustment;
            }

            // With no array, the result is the adjustment alone, which is 0 unless configured.
            return ManualAdjustment;
        }
    }

    public class MaxValuePropertyGenerator : PropertyGenerator
    {
        public string CollectionPropertyName { get; set; }
        public string ValuePropertyName { get; set; }
        public int ManualAdjustment { get; set; }
        public EvaluationContextSource? Source { get; set; }

        /// <summary>
        /// Reads ValuePropertyName as an int from each element and adds ManualAdjustment to the
        /// largest. Example: values 4, 9 and 2 with an adjustment of -1 give 8.
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            var collection = context.GetProperty(CollectionPropertyName, Source ?? EvaluationContextSource.Item) as JArray;

            // The Any() check matters because Enumerable.Max throws InvalidOperationException on
            // an empty sequence; an empty array falls through to the adjustment alone.
            if (collection != null && collection.Any())
            {
                return collection.Max(c => c.Value<int>(ValuePropertyName)) + ManualAdjustment;
            }

            return ManualAdjustment;
        }
    }

    public class BaggedPropertySelector : IPropertySelector
    {
        public string MessagePropertyName { get; set; }
        public string PropertyName { get; set; }
        
        public JToken GetProperty(EvaluationContext context)
        {
            // An override item moves the lookup to CurrentToken; otherwise it reads from Item.
            var source = context.OverrideItem != null ? EvaluationContextSource.CurrentToken : EvaluationContextSource.Item;
            var value = context.GetProperty(this.PropertyName, source);
            return value == null ? null : JToken.FromObject(value);
        }
    }

    public class SwitchPropertySelector : IPropertySelector
    {
        public SwitchPropertySelector()
        {
            // Starting with an empty list lets GetProperty run its loop when no options are
            // configured, going straight to the default.
            this.SwitchOptions = new List<Tuple<ICondition, IPropertyGenerator>>();
        }

        public List<Tuple<ICondition, IPropertyGenerator>> SwitchOptions { get; set; }
        public IPropertyGenerator DefaultGenerator { get; set; }
        public string PropertyName { get; set; }
        public string MessagePropertyName { get; set; }
        /// <summary>
        /// Options are tried in list order, and the first condition that evaluates true decides the
        /// result. Later options are not evaluated, so order sets priority. With no match,
        /// DefaultGenerator supplies the value; without a default the result is null.
        /// </summary>
        public JToken GetProperty(EvaluationContext context)
        {
            var source = context.OverrideItem != null ? EvaluationContextSource.CurrentToken : EvaluationContextSource.Item;

            foreach (var switchOption in SwitchOptions)
            {
                if (context.Evaluate(switchOption.Item1, context.OverrideItem, source))
                {
                    var optionValue = context.GetValue(switchOption.Item2, null);
                    return optionValue == null ? null : JToken.FromObject(optionValue);
                }
            }

            if (DefaultGenerator != null)
            {
                var defaultValue = context.GetValue(DefaultGenerator, null);
                return defaultValue == null ? null : JToken.FromObject(defaultValue);
            }

            return null;
        }
    }

    public class ObjectToArrayPropertySelector : IPropertySelector
    {
        public string MessagePropertyName { get; set; }
        public List<IPropertySelector> SubProperties { get; set; }
        public string PropertyName { get; set; }
        /// <summary>
        /// Always wraps the result in a one-element JArray. With a single sub-selector that has no
        /// MessagePropertyName, its raw value becomes that element, or null is returned if the
        /// value is null. Otherwise one JObject is keyed by each sub-selector's
        /// MessagePropertyName; for example "a"→1 and "b"→2 give [{"a":1,"b":2}]. Two sub-selectors
        /// with the same name make JObject.Add throw.
        /// </summary>
        public JToken GetProperty(EvaluationContext context)
        {
            var arr = new JArray();
            var objToReturn = new JObject();

            if (SubProperties.Count == 1 && string.IsNullOrEmpty(SubProperties.First().MessagePropertyName))
            {
                // Object to Array is missing the inner message properties
                JToken val = SubProperties.First().GetProperty(context);

                if (val == null)
                {
                    return null;
                }

                arr.Add(JToken.FromObject(val));
                return arr;
            }

            foreach (var sp in SubProperties)
            {
                objToReturn.Add(sp.MessagePropertyName,  sp.GetProperty(context));
            }

            arr.Add(objToReturn);

            return arr;
        }
    }
    public class SingleListValuePropertyGenerator : IMessagePropertyGenerator
    {
        public string MessagePropertyName { get; set; }

        public string ListSourceProperty { get; set; }
        public string ListValuePropertyName { get; set; }

        public EvaluationContextSource? Source { get; set; }

        /// <summary>
        /// Projects ListValuePropertyName from each array element into a flat JArray and skips
        /// elements where it is null. Example: [{"id":1},{"x":2},{"id":3}] with "id" gives [1,3].
        /// Source is passed through as is, with no Item fallback. A non-array property yields null
        /// rather than an empty array.
        /// </summary>
        public object GetValue(EvaluationContext context)
        {
            var listProp = context.GetProperty(ListSourceProperty, Source) as JArray;

            if (listProp != null)
            {
                JArray arrToReturn = new JArray();

                foreach (var val in listProp)
                {
                    var itemVal = val.Value<object>(ListValuePropertyName);

                    if (itemVal != null)
                    {
                        arrToReturn.Add(JToken.FromObject(itemVal));
                    }
                }

                return arrToReturn;
            }

            return null;
        }

    }

    public class ObjectToArrayPropertyGenerator : IMessagePropertyGenerator
    {
        public string MessagePropertyName { get; set; }
        public List<Tuple<string, IPropertyGenerator>> SubProperties { get; set; }
        public string PropertyName { get; set; }
        public EvaluationContextSource? Source { get; set; }
        /// <summary>
        /// Mirrors ObjectToArrayPropertySelector, but each entry is a name paired with a generator
        /// evaluated under Source. Null values are kept as null entries in the object instead of
        /// being dropped.
        /// </summary>
        public object GetValue(EvaluationContext context)
        {
            var arr = new JArray();
            var objToReturn = new JObject();

            if (SubProperties.Count == 1 && string.IsNullOrEmpty(SubProperties.First().Item1))
            {
                // Object to Array is missing the inner message properties
                object val = context.GetValue(SubProperties.First().Item2, null, Source);

                if (val == null)
                {
                    return null;
                }

                arr.Add(JToken.FromObject(val));
                return arr;
            }
            
            foreach (var sp in SubProperties)
            {
                object val = context.GetValue(sp.Item2, null, Source);
                objToReturn.Add(sp.Item1, val != null ? JToken.FromObject(val) : null);
            }

            arr.Add(objToReturn);

            return arr;
        }
    }

    public class BlobMessagePropertyGenerator : IMessagePropertyGenerator
    {
        /// <summary>
        /// Both lists start empty so GetValue can loop over them when none are configured.
        /// </summary>
        public BlobMessagePropertyGenerator()
        {
            BlobFields = new List<Tuple<string, string>>();
            this.BlobFieldsSource = new List<Tuple<string, string, EvaluationContextSource>>();
        }

        public string MessagePropertyName { get; set; }
        /// <summary>
        /// message property name/name of the property to take its value from.
        /// </summary>
        public List<Tuple<string, string>> BlobFields { get; set; }
        /// <summary>
        /// message property name/name of the property to take its value from and the relevant source.
        /// </summary>
        public List<Tuple<string,string, EvaluationContextSource>> BlobFieldsSource { get; set; }
        public string BlobSource { get; set; }
        public EvaluationContextSource? Source { get; set; }

        /// <summary>
        /// Starts from JSON parsed out of the BlobSource property, then applies BlobFields (under
        /// Source or Item) and after them BlobFieldsSource (each entry under its own source). A
        /// non-null value overwrites its key and a null value removes it, so a later entry wins on
        /// a shared key. Example: blob {"a":1,"b":2}, with "b" mapped to a null property and "c"
        /// mapped to 5, gives {"a":1,"c":5}. The result is a serialized JSON string.
        /// </summary>
        public object GetValue(EvaluationContext context)
        {
            JObject blobJObj = new JObject();

            if (!string.IsNullOrEmpty(BlobSource))
            {
                var blob = context.GetProperty(BlobSource, Source ?? EvaluationContextSource.Item);

                if (blob != null)
                {
                    // If parsing throws, the assignment never happens and the blob stays the empty
                    // object created above, so bad JSON silently starts a fresh blob.
                    try
                    {
                        blobJObj = blob.ToString().ParseJsonIgnoreLineInfo();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            foreach (Tuple<string, string> item in this.BlobFields)
            {
                var val = context.GetProperty(item.Item2, Source ?? EvaluationContextSource.Item);
                if (val != null)
                {
                    blobJObj[item.Item1] = JToken.FromObject(val);
                }
                else
                {
                    blobJObj.Remove(item.Item1);
                }
            }

            foreach (Tuple<string, string, EvaluationContextSource> item in this.BlobFieldsSource)
            {
                var val = context.GetProperty(item.Item2, item.Item3);
                if (val != null)
                {
                    blobJObj[item.Item1] = JToken.FromObject(val);
                }
                else
                {
                    blobJObj.Remove(item.Item1);
                }
            }


            return blobJObj.SerializeToJsonString();
        }
    }

    public class BlobPropertySelector : IPropertySelector
    {
        public BlobPropertySelector()
        {
            BlobFields = new List<Tuple<string, string>>();
        }

        public string MessagePropertyName { get; set; }
        public string PropertyName { get; set; }
        public IPropertyGenerator PropertyGenerator { get; set; }
        /// <summary>
        /// message property name/name of the property to take its value from.
        /// </summary>
        public List<Tuple<string, string>> BlobFields { get; set; }
        /// <summary>
        /// message property name/name of the property generator to take its value from.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> BlobGeneratedFields { get; set; }
        /// <summary>
        /// message property name/if use current item/name of the property generator to take its value from.
        /// </summary>
        public List<Tuple<string, bool, IPropertyGenerator>> BlobExtraGeneratedFields { get; set; }
        public string BlobSource { get; set; }

        /// <summary>
        /// Reads the base blob as a string field on the current token, not as a context property.
        /// It then overlays BlobFields, then BlobGeneratedFields, then BlobExtraGeneratedFields, so
        /// a later list wins on a shared key. Only BlobFields removes keys on null; the generated
        /// lists only ever set them. The returned string becomes a JToken string value through
        /// Newtonsoft's implicit conversion.
        /// </summary>
        public JToken GetProperty(EvaluationContext context)
        {
            JObject blobJObj = new JObject();

            var currentToken =
                context.GetItem(EvaluationContextSource.CurrentToken) as JToken;

            if (currentToken != null && !string.IsNullOrEmpty(BlobSource))
            {
                var blob = currentToken.Value<string>(BlobSource);
                if (blob != null)
                {
                    try
                    {
                        blobJObj = blob.ParseJsonIgnoreLineInfo();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            foreach (var bf in BlobFields)
            {
                object val = null;

                if (currentToken != null)
                {
                    // A field missing from the token falls back to the property bag under the same
                    // name.
                    val = currentToken.Value<object>(bf.Item2) ?? context.GetProperty(bf.Item2, EvaluationContextSource.PropertyBag);
                }
                else
                {
                    val = context.GetProperty(bf.Item2, EvaluationContextSource.PropertyBag);
                }

                if (val != null)
                {
                    blobJObj[bf.Item1] = JToken.FromObject(val);
                }
                else if (blobJObj[bf.Item1] != null)
                {
                    blobJObj.Remove(bf.Item1);
                }
            }


            // Unlike BlobFields, these two lists are not created by the constructor and can be
            // null.
            if (BlobGeneratedFields != null)
            {
                foreach (var bgf in BlobGeneratedFields)
                {
                    var val = context.GetValue(bgf.Item2, null);
                    if (val != null)
                    {
                        blobJObj[bgf.Item1] = JToken.FromObject(val);
                    }
                }
            }

            if (BlobExtraGeneratedFields != null)
            {
                foreach (var ef in BlobExtraGeneratedFields)
                {
                    // The flag picks CurrentToken when true and PropertyBag when false as the
                    // generator's source.
                    if (ef.Item2)
                    {
                        var val = context.GetValue(ef.Item3, null, EvaluationContextSource.CurrentToken);
                        if (val != null)
                        {
                            blobJObj[ef.Item1] = JToken.FromObject(val);
                        }
                    }
                    else
                    {
                        var val = context.GetValue(ef.Item3, null, EvaluationContextSource.PropertyBag);
                        if (val != null)
                        {
                            blobJObj[ef.Item1] = JToken.FromObject(val);
                        }
                    }
                }
            }

            return blobJObj.SerializeToJsonString();
        }
    }
}
