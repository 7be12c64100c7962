/*
 * Passes when the local database holds a Permission entry keyed by FeatureId that equals the
 * configured FeatureId.
 */
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class PermissionCondition : ConditionBase
    {
        public Guid FeatureId { get; set; }

        public override bool Evaluate(DynamicForms.EvaluationContext context, object value)
        {
            IDatabase database = ServiceRegistry.RequireService<IDatabase>();

            // Checking for the table first means a database without permission data gives false
            // instead of querying a missing table.
            if (!database.HasTable("Permission"))
                return false;

            return database.JsonExists(new PersistenceInfo { EntityName = "Permission", IdProperty = "FeatureId" }, FeatureId);
        }
    }
}
