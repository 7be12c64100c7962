/*
 * Compares the current process's current page id with PageMatch, regardless of which process is
 * current.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class CurrentPageCondition : ConditionBase
	{
		public string PageMatch { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDynamicFormViewModelShared vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

			// A null view model, process or page gives false, and exceptions raised while reading
			// the id also give false.
			if (vm == null || vm.CurrentProcess?.CurrentPage == null)
				return false;

			try
			{
				return vm.CurrentProcess.CurrentPage.PageId == PageMatch;
			}
			catch
			{
				return false;
			}
		}
	}
}
