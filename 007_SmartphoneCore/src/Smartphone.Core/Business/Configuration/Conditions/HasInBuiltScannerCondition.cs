/*
 * True when the view model has a current scanner that reports itself as in-built. A missing view
 * model or scanner gives false.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class HasInBuiltScannerCondition : ConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			var dynamic = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
			return dynamic?.CurrentScanner != null && dynamic.CurrentScanner.IsInBuiltScanner;
		}
	}
}
