/*
 * Copies the object items, only those passing Condition when one is set, and fills target
 * properties from regex groups matched against SourcePropertyName. RegexGroups pairs a group name
 * with a target property. Items whose source does not match are still copied without changes.
 * Items that fail Condition, and items that are not objects, are dropped.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class ParseRegexPropertiesJsonListOperation : JsonListOperation
    {
        public ICondition Condition { get; set; }
        public string SourcePropertyName { get; set; }
        public IRegexSource Regex { get; set; }
        public List<Tuple<string, string>> RegexGroups { get; set; }
        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var result = new JArray();
            var items = Condition == null ? data.OfType<JObject>() : data.OfType<JObject>().Where(d => context.Evaluate(Condition, d));
            foreach (var d in items)
            {
                var item = d.DeepClone() as JObject;
                // A missing or null source property becomes an empty string, so the regex still
                // runs against it.
                string propertyValue = item.Value<object>(SourcePropertyName)?.ToString() ?? string.Empty;

                // RegexMatch is read after Evaluate in the same condition, so Evaluate has to come
                // first.
                if (Regex.Evaluate(propertyValue) && Regex.RegexMatch != null && Regex.RegexMatch.Groups.Count > 0 && RegexGroups != null)
                {
                    foreach (var rg in RegexGroups)
                    {
                        var group = Regex.RegexMatch.Groups[rg.Item1];
                        if (group?.Success == true)
                        {
                            var groupParts = group.Captures.OfType<System.Text.RegularExpressions.Capture>().Select(c => c.Value);
                            // All captures of a repeated group are joined, so captures 12 and 34
                            // give 1234; an empty join leaves the target property untouched.
                            var captureValue = String.Join("", groupParts);
                            if (!String.IsNullOrEmpty(captureValue))
                            {
                                item[rg.Item2] = captureValue;
                            }
                        }
                    }
                }

                result.Add(item);
            }
            return result;
        }
    }
}
