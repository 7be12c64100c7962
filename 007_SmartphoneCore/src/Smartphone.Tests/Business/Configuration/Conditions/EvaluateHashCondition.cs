/*
 * Hashes the context's comparison value with PinChallengeAlgorithm and checks the result against
 * the passed value, which is cast directly to string.
 */
using System;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Util;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class EvaluateHashCondition : ValueConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			string valueToHash = GetComparisonValue(context);
			var odd = PinChallengeAlgorithm.Hash(valueToHash);

			return odd.Equals((string)value);
		}
	}
}
