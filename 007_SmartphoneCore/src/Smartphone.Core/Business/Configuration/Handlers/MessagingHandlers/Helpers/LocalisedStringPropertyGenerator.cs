/*
 * Returns the label that DynamicControlHelpers.CurrentLabel picks from Labels, or an empty string
 * when Labels is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class LocalisedStringPropertyGenerator : PropertyGenerator
	{
		public List<DynamicControlLabel> Labels { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			return Labels != null && Labels.Any() ? DynamicControlHelpers.CurrentLabel(Labels) : string.Empty;
		}
	}
}
