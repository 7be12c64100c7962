/*
 * Always yields the boolean false, whatever evaluation context it is given.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class FalsePropertyGenerator : PropertyGenerator
	{
		public override object GetValue(EvaluationContext context)
		{
			return false;
		}
	}
}
