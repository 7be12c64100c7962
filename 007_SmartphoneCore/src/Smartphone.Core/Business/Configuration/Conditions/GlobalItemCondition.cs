/*
 * Looks up GlobalPropertyName in the global bucket and passes the item found to the nested
 * Condition as the value to test. The incoming value is ignored.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class GlobalItemCondition : ConditionBase
	{
		public string GlobalPropertyName { get; set; }

		public ConditionBase Condition { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			GlobalBucket bucket = ServiceRegistry.RequestService<GlobalBucket>();

			if (bucket == null || string.IsNullOrEmpty(GlobalPropertyName))
				return false;

			object objectValue = bucket.GetItem(GlobalPropertyName);

			// A missing bucket, an empty name or a null item gives false. With no nested
			// condition, the item being present is enough to return true.
			if (objectValue == null)
				return false;

			if (Condition == null)
				return true;

			return Condition.Evaluate(context, objectValue);
		}
	}
}
