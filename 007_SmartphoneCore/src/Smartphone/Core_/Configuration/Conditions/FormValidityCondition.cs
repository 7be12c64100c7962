/*
 * Returns the view model's IsFormDataValid flag, or false when no view model is registered. The
 * passed value is ignored.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class FormValidityCondition : ConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDynamicFormViewModelShared iface = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
			
			if (iface == null)
				return false;

			return iface.IsFormDataValid;
		}
	}
}
