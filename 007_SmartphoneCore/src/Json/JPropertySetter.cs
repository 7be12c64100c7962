using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework;
using System;

namespace Smartphone.Core.Business.Configuration.Json
{
    /// <summary>
    /// Writes values into a JObject. How values are converted is fixed at construction: copied via
    /// JToken.FromObject, passed through when unparented, or skipped when null.
    /// </summary>
    public class JPropertySetter
    {
        readonly UpdateMethod _setterMethod;
        readonly UpdateMethod _adderMethod;

        private JPropertySetter(bool avoidCloning, bool avoidFromObject, bool ignoreNulls)
        {
            // Either avoidance flag selects FastSetter. IgnoreNulls is honoured on both paths.
            if (avoidCloning || avoidFromObject)
            {
                // Use a more specialized UpdateMethod that avoids the overhead of JToken.FromObject
                // when not required, e.g. to create JTokens of JValues.
                FastSetter fastSetter = new FastSetter(avoidCloning, avoidFromObject, ignoreNulls);
                _setterMethod = fastSetter.Setter;
                _adderMethod = fastSetter.Adder;
            }
            else
            {
                // The default implementation creates a JToken forced copy for any value being
                // set or added to avoid unexpected shared child token in the new JObject.
                if (ignoreNulls)
                {
                    _setterMethod = DefaultSetterIgnoreNulls;
                    _adderMethod = DefaultAdderIgnoreNulls;
                }
                else
                {
                    _setterMethod = DefaultSetter;
                    _adderMethod = DefaultAdder;
                }
            }
        }

        /// <summary>
        /// Shared instance that takes the fast path and keeps nulls as JSON null.
        /// </summary>
        public static readonly JPropertySetter Default = new JPropertySetter(avoidCloning: true, avoidFromObject: true, ignoreNulls: false);

        private class FastSetter
        {
            private readonly bool _avoidCloning;
            private readonly bool _avoidFromObject;
            private readonly bool _ignoreNulls;

            public FastSetter(bool avoidCloning, bool avoidFromObject, bool ignoreNulls)
            {
                _avoidCloning = avoidCloning;
                _avoidFromObject = avoidFromObject;
                _ignoreNulls = ignoreNulls;
            }

            public void Setter(JObject jo, string name, object value)
            {
                JToken item = ConvertValue(value);
                // With IgnoreNulls, a null value leaves any existing property with this name
                // holding its old value instead of clearing it.
                if (item == null)
                    return;
                jo[name] = item;
            }

            public void Adder(JObject jo, string name, object value)
            {
                JToken item = ConvertValue(value);
                if (item == null)
                    return;

                // JObject.Add throws when name already exists, whereas Setter overwrites.
                jo.Add(name, item);
            }

            private JToken ConvertValue(object value)
            {
                // we can shortcut if the new value (not a token) is a value type (or null)
                var val = value as JValue;
                // A C# null and a JValue holding null are treated alike: the value is either
                // dropped or written as a fresh JSON null.
                if (value == null || val != null && val.Value == null)
                    return _ignoreNulls ? null : JValue.CreateNull();

                if (val != null)
                {
                    // A new JValue is built even when cloning is avoided, so the caller's JValue
                    // is never attached to jo.
                    return new JValue(val.Value);
                }
                else if (value is JToken token)
                {
                    // An unparented token is inserted as is, so later changes to it show up in jo.
                    if (_avoidCloning && token.Parent == null)
                        return token;

                    // clone the token value to avoid unexpected shared child tokens in the new JObject
                    return token.DeepClone();
                }
                else
                {
                    // When only AvoidCloning is set, plain values still go through
                    // JToken.FromObject.
                    if (_avoidFromObject && JPropertySetter.IsJValueSupportedValue(value))
                    {
                        // Use the JValue constructor directly since we already verified the value type
                        // and the JToken.FromObject creates a new JValue with value type check again.
                        return new JValue(value);
                    }
                    // convert the primitive value to the JSON value
                    return JToken.FromObject(value);
                }
            }
        }

        public void SetProperty(JObject jo, string name, object value)
        {
            _setterMethod(jo, name, value);
        }

        public void AddProperty(JObject jo, string name, object value)
        {
            _adderMethod(jo, name, value);
        }

        private static void DefaultSetter(JObject jo, string name, object value)
        {
            // A null value is stored, not skipped.
            jo[name] = value != null ? JToken.FromObject(value) : null;
        }

        private static void DefaultAdder(JObject jo, string name, object value)
        {
            jo.Add(name, value != null ? JToken.FromObject(value) : null);
        }

        /// <summary>
        /// Unlike DefaultSetter, a null value here leaves any existing property unchanged.
        /// </summary>
        private static void DefaultSetterIgnoreNulls(JObject jo, string name, object value)
        {
            // The null-valued properties should not be added into the object.
            if (value == null || (value is JValue val && val.Value == null))
                return;

            jo[name] = JToken.FromObject(value);
        }

        private static void DefaultAdderIgnoreNulls(JObject jo, string name, object value)
        {
            // The null-valued properties should not be added into the object.
            if (value == null || (value is JValue val && val.Value == null))
                return;

            jo.Add(name, JToken.FromObject(value));
        }

        /// <summary>
        /// Global options come from the registered configuration manager. If none is registered,
        /// only the overrides apply.
        /// </summary>
        public static JPropertySetter Create(ObjectCreationOptions overrideOptions)
        {
            ObjectCreationOptions globalOptions =
                ServiceRegistry.RequestService<IConfigurationManager>()?.ObjectCreationOptions;

            return Create(overrideOptions, globalOptions);
        }

        public static JPropertySetter Create(ObjectCreationOptions overrideOptions, ObjectCreationOptions globalOptions)
        {
            // Each flag resolves separately: override first, then global, then false. For example,
            // an override with AvoidCloning=true and a global with IgnoreNulls=true gives (true,
            // false, true).
            return new JPropertySetter(
                overrideOptions?.AvoidCloning ?? globalOptions?.AvoidCloning ?? false,
                overrideOptions?.AvoidFromObject ?? globalOptions?.AvoidFromObject ?? false,
                overrideOptions?.IgnoreNulls ?? globalOptions?.IgnoreNulls ?? false);
        }

        private delegate void UpdateMethod(JObject jo, string name, object value);

        /// <summary>
        /// determines whether a non-JValue non-JToken object value is the one that can be avoided from converting using JToken.FromObject, i.e. boxed JSON primitive types.
        /// </summary>
        public static bool IsJValueSupportedValue(object value)
        {
            // Types not listed, such as char or enums, go through JToken.FromObject instead.
            return value is String ||
                value is bool || /*Boolean*/
                value is Int64 ||
                value is Int32 ||
                value is DateTime ||
                value is DateTimeOffset ||
                value is Guid ||
                value is Double ||
                value is Single ||
                value is Decimal ||
                value is Int16 ||
                value is SByte ||
                value is UInt64 ||
                value is UInt32 ||
                value is UInt16 ||
                value is Byte ||
                value is Byte[] ||
                value is Uri ||
                value is TimeSpan;
        }
    }
}
