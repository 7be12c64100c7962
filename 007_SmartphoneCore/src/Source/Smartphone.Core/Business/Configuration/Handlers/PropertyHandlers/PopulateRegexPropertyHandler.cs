/*
 * Matches a context property against a configured regex source and copies named capture groups
 * into other properties. RegexGroups pairs a group name with a target property name. The captures
 * of each successful group are joined and written through UpdateSource. Nothing is written when
 * the property is null, when the regex does not match, or when a group captured only empty text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class PopulateRegexPropertyHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }
        public List<Tuple<string, string>> RegexGroups { get; set; }
        public IRegexSource RegexSource { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            var prop = context.GetProperty(PropertyName, ContextSource);
            if(prop == null)
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Continue));
            }
            // RegexMatch is read only after Evaluate has returned true for this property.
            if(RegexSource != null && RegexSource.Evaluate(prop) && RegexSource.RegexMatch != null)
            {
                if(RegexSource.RegexMatch.Groups.Count > 0 && RegexGroups != null)
                {
                    foreach(var group in RegexGroups)
                    {
                        // A group name that is not in the pattern returns a group whose Success is
                        // false.
                        var reGroup = RegexSource.RegexMatch.Groups[group.Item1];
                        if(reGroup?.Success == true)
                        {
                            // Joins every capture of a repeated group. For example, (?<d>\d)+ on
                            // "123" captures 1, 2 and 3 and writes "123", whereas Group.Value
                            // would give only "3".
                            var groupValue = reGroup.Captures.OfType<Capture>().Select(c => c.Value);
                            var toUpdate = string.Join("", groupValue);
                            if(!string.IsNullOrEmpty(toUpdate))
                            {
                                context.UpdateBag(UpdateSource, group.Item2, toUpdate);
                            }
                        }
                    }
                }
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
