/*
 * True when the view model's current form state equals ComparisonFormState, and false when no view
 * model is registered.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class FormStateCondition : ConditionBase
	{
		public FormState ComparisonFormState { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDynamicFormViewModelShared iface = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
			
			if (iface == null)
				return false;

			return iface.CurrentFormState == ComparisonFormState;
		}

		/// <summary>
		/// This always reports a dependency on form state changes.
		/// </summary>
		public override bool IsDependantOnFormStateChange
		{
			get
			{
				return true;
			}
		}
	}
}
