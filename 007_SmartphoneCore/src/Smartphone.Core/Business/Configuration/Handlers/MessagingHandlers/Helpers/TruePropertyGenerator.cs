/*
 * Always yields the boolean true, whatever evaluation context it is given.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class TruePropertyGenerator : PropertyGenerator
	{
		public override object GetValue(EvaluationContext context)
		{
			return true;
		}
	}
}
