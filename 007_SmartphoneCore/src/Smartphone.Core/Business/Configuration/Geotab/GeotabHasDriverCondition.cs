/*
 * True when the registered Geotab manager has a non-empty DriverName, and false when no manager is
 * registered.
 */
using System.Collections.Generic;
using Smartphone.Core.Device.Gps;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class GeotabHasDriverCondition : ConditionBase
	{
		public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
		{
			 GeotabManager iface = Smartphone.Core.Framework.ServiceRegistry.RequestService<GeotabManager>();

			if (iface == null)
				return false;

			return !string.IsNullOrEmpty(iface.DriverName);
		}

		/// <summary>
		/// The dependency name yielded here must match the literal compared in IsDependantOn.
		/// </summary>
		public override IEnumerable<string> GetDependencyProperties()
		{
			yield return "Default_Geotab_Driver_Property";
		}

		public override bool IsDependantOn(string propertyName)
		{
			return propertyName == "Default_Geotab_Driver_Property";
		}
	}
}
