/*
 * Reads PropertyName from the property bag or the current item, converts it to a string and hashes
 * it with PinChallengeAlgorithm. A missing property gives an empty string instead of a hash.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Util;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class HashValuePropertyGenerator : PropertyGenerator
	{
		public string PropertyName { get; set; }
		public bool RetrievePropertyFromCurrentItem { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var source = context.GetSourceForItem(null, RetrievePropertyFromCurrentItem);
			object prop = context.GetProperty(PropertyName, source);

			if (prop != null)
			{
				var hashedString = PinChallengeAlgorithm.Hash(prop.ToString());
				return hashedString;
			}

			return string.Empty;
		}
	}
}
