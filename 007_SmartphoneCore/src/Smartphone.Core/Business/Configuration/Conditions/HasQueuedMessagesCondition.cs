/*
 * True when the server API reports more than zero queued messages. Without a registered server API
 * the result is false.
 */
using Smartphone.Core.SAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class HasQueuedMessagesCondition : ConditionBase
	{
		public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
		{
			IServerApi server = ServiceRegistry.RequestService<IServerApi>();

			if (server != null)
				return server.QueuedMessageCount() > 0;

			return false;
		}
	}
}
