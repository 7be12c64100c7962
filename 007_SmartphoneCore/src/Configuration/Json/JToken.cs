/*
 * Compares JSON tokens by a list of property names, so two records count as equal when every
 * listed property holds the same string, ignoring case under the current culture.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Json
{
    public class JTokenPropertyEqualityComparer : IEqualityComparer<JToken>
    {
        private static readonly StringComparer Comparer = StringComparer.CurrentCultureIgnoreCase;
        public List<string> Tokens { get; set; }

        /// <summary>
        /// Both values missing counts as a match and only one missing as a mismatch, and an empty
        /// Tokens list makes every pair equal; for example {"Id":"ab"} and {"Id":"AB"} match when
        /// Tokens is ["Id"].
        /// </summary>
        public bool Equals(JToken x, JToken y)
        {
            // Iterate through the tokens and return false if one does not match.
            foreach (var tok in Tokens)
            {
                var a = x?.Value<string>(tok);
                var b = y?.Value<string>(tok);

                if (a == null)
                {
                    if (b != null)
                    {
                        return false;
                    }
                    continue;
                }

                if (b == null || !Comparer.Equals(a, b))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// XORs the comparer's hashes of the values that are present, so tokens that Equals accepts
        /// hash alike; a missing property adds nothing.
        /// </summary>
        public int GetHashCode(JToken obj)
        {
            int hash = 0;
            foreach (var tok in Tokens)
            {
                var x = obj.Value<string>(tok);
                if (x != null)
                {
                    hash ^= Comparer.GetHashCode(x);
                }
            }
            return hash;
        }
    }
}
