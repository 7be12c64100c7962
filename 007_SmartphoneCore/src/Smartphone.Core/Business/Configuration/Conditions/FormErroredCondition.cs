/*
 * Reports whether the view model's value manager marks the form as errored. It is false when no
 * view model is registered.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class FormErroredCondition : ConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDynamicFormViewModelShared iface = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

			if (iface == null)
				return false;

			return iface.ValueManager.IsFormErrored;
		}

		/// <summary>
		/// The name yielded here and the one matched in IsDependantOn must stay identical.
		/// </summary>
		public override IEnumerable<string> GetDependencyProperties()
		{
			yield return "Default_DC_Form_Errored_Property";
		}

		public override bool IsDependantOn(string propertyName)
		{
			return propertyName == "Default_DC_Form_Errored_Property";
		}
	}
}
