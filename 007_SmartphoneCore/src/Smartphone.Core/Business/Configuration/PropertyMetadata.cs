/*
 * Extension methods turn a raw configuration value, which may be a Json.NET token, a string or a
 * plain CLR value, into display text or a normalized value, depending on the metadata's
 * PropertyType. FormatValue produces text: Time and UniversalTime become "HH:mm", DateTimeOffset
 * uses its default ToString, and Boolean falls back to "false". ConvertValue prepares a value for
 * storage: nulls become a per-type default, List values become a JArray, and JSON string or
 * boolean tokens are unwrapped. The two methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration
{
    public static class PropertyMetadataHelpers
    {
        /// <summary>
        /// Returns null for null metadata. In the time cases, a JToken that cannot be read yields
        /// an empty string, and any other unexpected type yields "Unknown type".
        /// </summary>
        public static string FormatValue(this PropertyMetadata md, object value)
        {
            if (md == null) return null;

            switch (md.PropertyType)
            {
                case MetadataType.Boolean:
                    // A null value shows as "false". Otherwise the value's own ToString is used,
                    // so a bool true gives "True".
                    return value?.ToString() ?? "false";
                case MetadataType.Time:
                    if (value is JToken)
                    {
                        try { value = ((JToken)value).Value<DateTime>(); } catch (Exception) { return string.Empty; }
                    }

                    if (value is string)
                    {
                        DateTime dtt;
                        // The current culture is tried first, then the invariant culture. If both
                        // parses fail, dtt stays default(DateTime), so the method returns "00:00".
                        if (!DateTime.TryParse((string)value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal,
                            out dtt))
                        {
                            DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal,
                                out dtt);
                        }
                        return dtt.ToString("HH:mm");
                    }
                    else if (value is DateTime)
                    {
                        DateTime presetDtt = (DateTime)value;
                        return presetDtt.ToString("HH:mm");
                    }
                    return "Unknown type";
                // Every source is shifted to UTC before formatting. For example, a Local-kind
                // 14:30 on a UTC+2 machine formats as "12:30".
                case MetadataType.UniversalTime:
                    if (value is JToken)
                    {
                        try
                        {
                            DateTime utv = ((JToken)value).Value<DateTime>();
                            value = utv.ToUniversalTime();
                        }
                        catch (Exception) { return string.Empty; }
                    }

                    if (value is string)
                    {
                        DateTime dtt;
                        // AssumeUniversal treats text without an offset as UTC, and
                        // AdjustToUniversal keeps the result in UTC, so "08:15" formats unchanged
                        // as "08:15".
                        if (!DateTime.TryParse((string)value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                            out dtt))
                        {
                            DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                                out dtt);
                        }
                        return dtt.ToString("HH:mm");
                    }
                    else if (value is DateTime)
                    {
                        DateTime presetDtt = (DateTime)value;
                        presetDtt = presetDtt.ToUniversalTime();
                        return presetDtt.ToString("HH:mm");
                    }
                    return "Unknown type";
                case MetadataType.DateTimeOffset:
                    if (value is JToken)
                    {
                        // The token is read as an offset first. If that throws, a plain DateTime
                        // read is tried, and the DateTime branch below wraps it in a
                        // DateTimeOffset according to its Kind.
                        try { value = ((JToken)value).Value<DateTimeOffset>(); }
                        catch (Exception)
                        {
                            try
                            {
                                value = ((JToken)value).Value<DateTime>();
                            }
                            catch (Exception) { return string.Empty; }
                        }
                    }

                    if (value is string)
                    {
                        DateTimeOffset dtt;
                        if (!DateTimeOffset.TryParse((string)value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal,
                            out dtt))
                        {
                            DateTimeOffset.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal,
                                out dtt);
                        }
                        // If both parses fail, dtt is default(DateTimeOffset), and its text is
                        // returned anyway.
                        return dtt.ToString();
                    }
                    else if (value is DateTimeOffset) return ((DateTimeOffset) value).ToString();
                    else if (value is DateTime) return new DateTimeOffset((DateTime) value).ToString();
                    return "Unknown type";
                default:
                    return value?.ToString() ?? string.Empty;
            }
        }

        public static object ConvertValue(this PropertyMetadata md, object value)
        {
            // A JSON null token is treated the same as a C# null, so both get the same default.
            if (value == null || (value is JValue && ((JValue) value).Type == JTokenType.Null))
            {
                // The defaults are false for Boolean, null for List, and an empty string for every
                // other type.
                switch (md.PropertyType)
                {
                    case MetadataType.Boolean:
                        value = false;
                        break;
                    case MetadataType.List:
                        value = null;
                        break;
                    default:
                        value = string.Empty;
                        break;
                }
                return value;
            }

            // An existing JArray is kept as it is. Anything else is stringified and parsed, so the
            // string "[1,2]" becomes a two-element JArray, while non-array text makes JArray.Parse
            // throw.
            if (md.PropertyType == MetadataType.List) value = value as JArray ?? JArray.Parse(value.ToString());
            else
            {
                if (value is JToken)
                {
                    // Only matching token types are unwrapped. A JSON number for a String property
                    // stays a JToken, and non-token values pass through unchanged.
                    if (md.PropertyType == MetadataType.String && ((JToken)value).Type == JTokenType.String)
                        value = ((JToken)value).Value<string>();
                    else if (md.PropertyType == MetadataType.Boolean && ((JToken)value).Type == JTokenType.Boolean)
                        value = ((JToken)value).Value<bool>();
                }
            }

            return value;
        }
    }
}
