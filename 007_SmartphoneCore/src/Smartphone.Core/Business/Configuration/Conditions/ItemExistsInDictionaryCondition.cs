/*
 * True when the passed value is a string-keyed dictionary of JSON tokens that contains the key
 * given by the context's comparison value. Any other value type gives false.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class ItemExistsInDictionaryCondition : ValueConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			if (value == null)
				return false;

			if (!(value is Dictionary<string, JToken>))
				return false;

			string itemToLookUp = GetComparisonValue(context);

			// This check also keeps a null key away from ContainsKey, which throws on null.
			if (string.IsNullOrEmpty(itemToLookUp))
				return false;

			if ((value as Dictionary<string, JToken>).ContainsKey(itemToLookUp))
				return true;

			return false;
		}
	}
}
