/*
 * Parses a JSONPath string once and evaluates it against tokens. Simple paths become an array of
 * property names, integer indexes and an optional ancestor step, which GetValue hands to
 * JObjectConditionValueSelector; any other path is evaluated through SelectToken or SelectTokens
 * on each call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Smartphone.Core.Business.Configuration.Json
{
    /// <summary>
    /// Represents common source of JPath expression object contained by
    /// Condition and DefaultValue.
    /// </summary>
    public class ParsedJPath
    {
        public ParsedJPath(string path)
        {
            Path = path;
            // Any path containing [*] can return every match at once, but only when GetValue is
            // called with allowArray set.
            IsArraySelector = path?.Contains("[*]") == true;

            if (!string.IsNullOrWhiteSpace(path))
            {
                if (path == "$")
                {
                    PathParts = new object[0];
                }
                else
                {
                    // Accepts leading dollar signs followed by names or bracketed indexes of up to
                    // eight digits, such as "$$.Items[2].Name"; filters and other forms leave
                    // PathParts null.
                    Match match = Regex.Match(path, @"^(?<a>\$*)(\.?(?<x>(\w+|\[\d{1,8}\])))+$");
                    if (match.Success)
                    {
                        var parts = new System.Collections.Generic.List<object>();
                        var parentSpec = match.Groups["a"].Value;
                        if (parentSpec.Length > 1)
                        {
                            // Each dollar sign after the first adds one ancestor level, so
                            // "$$.Items[2].Name" yields a one-level ancestor step, then "Items", 2
                            // and "Name".
                            parts.Add(GetAncestorFunc(parentSpec.Length - 1));
                        }
                        parts.AddRange(match.Groups["x"].Captures
                            .Cast<Capture>()
                            .Select(c => c.Value)
                            .Select(s => s.StartsWith("[") ? (object)int.Parse(s.Substring(1, s.Length - 2)) : s));
                        this.PathParts = parts.ToArray();
                    }
                }
            }
        }

        public string Path { get; }
        public bool IsArraySelector { get; }
        public object[] PathParts { get; }

        public object GetValue(JToken token, bool allowArray = false)
        {
            if (token == null) return null;
            if (IsArraySelector && allowArray)
            {
                return new JArray(token.SelectTokens(Path));
            }
            // Unparsed paths go through SelectToken, with a JSON null returned as a plain null.
            if (PathParts == null)
            {
                return Nullify(token.SelectToken(Path));
            }
            else
            {
                return new JObjectConditionValueSelector(token)[PathParts];
            }
        }

        static object Nullify(object input)
        {
            if (input is JToken t && t.Type == JTokenType.Null)
            {
                return null;
            }
            return input as JToken ?? input;
        }
        /// <summary>
        /// Climbs parentCount levels, skipping the JProperty between an object value and the object
        /// that owns it, and yields null once it passes the root.
        /// </summary>
        static Func<JToken, JToken> GetAncestorFunc(int parentCount)
        {
            return t =>
            {
                var a = t;
                var count = parentCount;
                while (a != null && count-- > 0)
                {
                    a = a.Parent;
                    if (a is JProperty) a = a.Parent;
                }
                return a;
            };
        }
    }
}
