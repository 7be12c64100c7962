/*
 * Produces a string by replacing tokens in a pattern. When FormatStrings is non-empty, its current
 * label becomes the pattern.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
  public class FormatStringGenerator : PropertyGenerator
  {
    public string Pattern { get; set; }

    public List<DynamicControlLabel> FormatStrings { get; set; }
    public List<Tuple<string, bool, IPropertyGenerator>> Tokens { get; set; }

    public override object GetValue(EvaluationContext context)
    {
      if (FormatStrings != null && FormatStrings.Any())
      {
        // This overwrites the Pattern property itself, so the resolved label stays on the instance
        // after the call.
        Pattern = DynamicControlHelpers.CurrentLabel(FormatStrings);
      }

      return MessageHelpers.ReplaceUrlTokens(Pattern, Tokens, context, false);
    }
  }
}
