/*
 * True only when a GPS position service is registered and currently has a position. The passed
 * value is ignored.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class HasGpsCondition : ConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			return ServiceRegistry.RequestService<IGpsPositionService>()?.Position != null;
		}
	}
}
