/*
 * Passes only when a server API service is registered and reports that the user is authenticated.
 * It declares a fixed dependency name so that dependants can re-evaluate it when authentication
 * changes.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// Evaluates whether the user is authenticated with the server.
    /// </summary>
    public class AuthenticatedCondition : ConditionBase
    {
        /// <inheritdoc />
        public override bool Evaluate(EvaluationContext context, object value)
        {
            IServerApi api = ServiceRegistry.RequestService<IServerApi>();

            // If no IServerApi is registered, the check fails instead of throwing.
            return api != null && api.IsAuthenticated(null);
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetDependencyProperties()
        {
            // The only dependency is this fixed name; IsDependantOn compares against it exactly
            // and is case-sensitive.
            yield return "Default_DC_Authenticated_Property";
        }

        /// <inheritdoc />
        public override bool IsDependantOn(string propertyName) =>
            propertyName == "Default_DC_Authenticated_Property";
    }
}
