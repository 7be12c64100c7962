/*
 * Matches a string value against a regular expression through the shared RegexCache and keeps the
 * match in RegexMatch. The pattern comes from Regex or, when that is empty, from the comparison
 * value. PropertyContainsRegex swaps roles so the value is the pattern and the comparison value
 * the input.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework;
using System.Text.RegularExpressions;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// A condition that checks a value against a Regular Expression, that is either either specified in the configuration,
    /// or provided by another entry in the PropertyBag
    /// </summary>
    public class RegexCondition : ValueConditionBase
    {
        public string Regex { get; set; }

        public bool PropertyContainsRegex { get; set; }

        public bool AllowBlank { get; set; }

        /// <summary>
        /// Set only when a match is attempted, so early returns leave the previous evaluation's
        /// match in place.
        /// </summary>
        public Match RegexMatch { get; private set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            // JSON values are reduced to their text; any other non-string, including null, fails.
            if (value is JValue)
                value = value.ToString();
                
            if (!(value is string))
                return false;

            // With AllowBlank, empty text passes before any pattern is looked up.
            if (string.IsNullOrEmpty((string) value) && AllowBlank)
                return true;

            string regex = Regex;
            if (string.IsNullOrEmpty(regex))
            {
                string comparisonValue = GetComparisonValue(context);

				regex = PropertyContainsRegex ? value.ToString() : comparisonValue;
				value = PropertyContainsRegex ? comparisonValue : value;
            }

            // Also catches a missing comparison value used as input when PropertyContainsRegex is
            // set.
            if(string.IsNullOrEmpty(regex) || value == null)
                return false;
            
			var regexCache = ServiceRegistry.RequestService<RegexCache>();
			RegexMatch = regexCache.Match(regex, (string) value);
            return RegexMatch.Success;     
        }

        public override string ToString()
        {
            return string.Format("RegexCondition matching {0}", Regex);
        }
    }
}
