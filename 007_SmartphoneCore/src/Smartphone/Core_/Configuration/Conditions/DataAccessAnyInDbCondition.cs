/*
 * True when the database count of EntityName records is above zero. The passed value and the
 * context are not used.
 */
using System;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class DataAccessAnyInDbCondition : ConditionBase
	{
		public string EntityName { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDatabase db = ServiceRegistry.RequireService<IDatabase>();
			var results = db.Count(EntityName);

			return results > 0;
		}

		public override string ToString()
		{
			return string.Format("DataAccessAnyInDbCondition checking {0} for records", EntityName);
		}
	}
}
