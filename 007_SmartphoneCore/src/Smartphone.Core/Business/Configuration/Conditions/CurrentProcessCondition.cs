/*
 * True when the view model's current process has a ProcessId exactly equal to ProcessMatch. A
 * missing view model or process gives false.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class CurrentProcessCondition : ConditionBase
	{
		public string ProcessMatch { get; set; }
		
		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDynamicFormViewModelShared vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
			
			if (vm == null || vm.CurrentProcess == null)
				return false;

			// Any exception raised while reading the process id is caught and treated as no match.
			try
			{
				return vm.CurrentProcess.ProcessId == ProcessMatch;
			}
			catch
			{
				return false;
			}
		}
	}
}
