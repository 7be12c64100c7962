/*
 * Reads the BBRES_IsLightView entry of the passed JSON object as a boolean. A non-object value or
 * an absent entry gives false.
 */
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class IsLightItemCondition : ValueConditionBase
	{
		public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
		{
			JObject holdia = value as JObject;

			if (holdia == null)
				return false;

			if (holdia["BBRES_IsLightView"] == null)
				return false;

			return holdia["BBRES_IsLightView"].Value<bool>();
		}
	}
}
