/*
 * Asks the comms queue manager whether parked messages exist, and treats an unregistered manager
 * as having none.
 */
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class HasParkedMessagesCondition : ConditionBase
	{
		public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
		{
			return ServiceRegistry.RequestService<CommsQueueManager>()?.HasParkedMessages() ?? false;
		}
	}
}
