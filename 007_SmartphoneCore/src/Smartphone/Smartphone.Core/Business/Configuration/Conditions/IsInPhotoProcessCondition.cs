/*
 * True when a view model is registered and it reports being in a photo process.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class IsInPhotoProcessCondition : ConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDynamicFormViewModelShared iface = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

			return iface != null && iface.IsInPhotoProcess;
		}
	}
}
