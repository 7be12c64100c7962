/*
 * Passes when the server version reported for EnvironmentName is at least Major.Minor, or
 * Major.Minor.Build when Build is set.
 */
using System;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ServerVersionCondition : ConditionBase
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int? Build { get; set; }
        public string EnvironmentName { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            // Without Build the desired version has no build part, which System.Version ranks
            // below any version with one, so desired 2.1 accepts server 2.1.0.
            var desiredVersion = Build == null
                ? new Version(Major, Minor)
                : new Version(Major, Minor, Build.Value);

            var serverVersion = ServiceRegistry.RequestInstance<IServerApi>().GetServerVersion(EnvironmentName);

            // If it's null, just return false
            if (serverVersion == null)
                return false;

            if (serverVersion >= desiredVersion)
                return true;

            return false;
        }
    }
}
