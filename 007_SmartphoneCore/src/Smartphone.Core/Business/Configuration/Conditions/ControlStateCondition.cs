/*
 * Ignores the passed value and the context, and is true when the shared dynamic form view model
 * reports the control named by ControlName as visible.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class ControlStateCondition : ConditionBase
	{
		public string ControlName { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			return ServiceRegistry.RequestService<IDynamicFormViewModelShared>().IsControlVisible(ControlName);
		}
	}
}
