/*
 * Compares the device locale identifier from ILocaleRetriever with the value, ignoring case,
 * either whole or by its language or region part.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class LocaleCondition : ConditionBase
    {
        public bool RegionOnly { get; set; }
        public bool LanguageOnly { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
			if (value == null)
				return false;
			
			var retriever = ServiceRegistry.RequestService<ILocaleRetriever>();
			// At least five characters are needed so the fixed-position substrings below stay in
			// range.
			if (retriever == null || string.IsNullOrEmpty(retriever.LocaleId) || retriever.LocaleId.Length < 5)
				return false;

			// Language is characters 0–1 and region characters 3–4, so en-GB yields en and GB;
			// LanguageOnly wins if both flags are set.
			if (LanguageOnly)
				return retriever.LocaleId.Substring(0, 2).ToLower().Equals(value.ToString().ToLower());
			else if (RegionOnly)
				return retriever.LocaleId.Substring(3, 2).ToLower().Equals(value.ToString().ToLower());
            
			return retriever.LocaleId.ToLower().Equals(value.ToString().ToLower());
        }
    }
}
