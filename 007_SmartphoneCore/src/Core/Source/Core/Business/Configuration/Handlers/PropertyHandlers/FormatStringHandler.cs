/*
 * Builds a string from a pattern and token generators and stores it in the bag. The pattern comes
 * from PatternSourceProperty when that property is set and found; otherwise Pattern is used. The
 * handler always returns Continue.
 */
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class FormatStringHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// The pattern to use to Format string - E.g. "Hallo {0} {1}"
        /// </summary>
        public string Pattern { get; set; }
        /// <summary>
        /// Names a property whose text, when present, is used in place of Pattern.
        /// </summary>
        public string PatternSourceProperty { get; set; }
        /// <summary>
        /// Reads the pattern property from the current item instead of the context source.
        /// </summary>
        public bool SourcePatternFromCurrentItem { get; set; }

        /// <summary>
        /// Passed unchanged to ReplaceUrlTokens together with the chosen pattern.
        /// </summary>
        public List<Tuple<string, bool, IPropertyGenerator>> Tokens { get; set; }

        /// <summary>
        /// If provided, the formatted string will be written back to the provided property 
        /// </summary>
        public string ResultProperty { get; set; }
    
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            string pattern = null;
            if(!string.IsNullOrEmpty(PatternSourceProperty))
            {
                var source = context.GetSourceForItem(ContextSource, SourcePatternFromCurrentItem);
              var prop = context.GetProperty(PatternSourceProperty, source);
                if(prop != null)
                {
                    // Any value is used through ToString; an empty string is kept as the pattern,
                    // since only null falls back to Pattern.
                    pattern = prop.ToString();
                }
            }

            if(pattern == null)
            {
                pattern = Pattern;
            }

            // Replace tokens
            var result = MessageHelpers.ReplaceUrlTokens(pattern, Tokens, context, false);

            // Without a result name, the formatted string is not stored anywhere.
            if(!string.IsNullOrEmpty(ResultProperty))
            {
                context.UpdateBag(UpdateSource, ResultProperty, result);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
