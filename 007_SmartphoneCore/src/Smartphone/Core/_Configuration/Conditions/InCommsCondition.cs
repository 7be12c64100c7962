/*
 * True when the server API reports that its services are running, and false when no server API is
 * registered.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class InCommsCondition : ConditionBase
	{
		public override bool Evaluate(EvaluationContext context, object value)
		{
			IServerApi server = ServiceRegistry.RequestService<IServerApi>();

			if (server != null)
				return server.ServicesRunning;

			return false;
		}

		/// <summary>
		/// Declares the comms state property as the dependency, and IsDependantOn recognises only
		/// that same name.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<string> GetDependencyProperties()
		{
			yield return "Default_DC_Comms_State_Property";
		}

		public override bool IsDependantOn(string propertyName)
		{
			return propertyName == "Default_DC_Comms_State_Property";
		}
	}
}
