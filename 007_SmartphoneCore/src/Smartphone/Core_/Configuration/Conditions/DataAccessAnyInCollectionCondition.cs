/*
 * Queries the database for JSON records of EntityName filtered by Condition, and returns whether
 * at least one exists. The passed value is not used.
 */
using System.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class DataAccessAnyInCollectionCondition : ConditionBase
	{
		public string EntityName { get; set; }
		public ICondition Condition { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDatabase db = ServiceRegistry.RequireService<IDatabase>();
			return db.GetAllJson(EntityName, Condition, null, 0, null, context).Any();
		}

		/// <summary>
		/// The condition's own text is included only when a condition is set.
		/// </summary>
		public override string ToString()
		{
			if (this.Condition != null)
				return string.Format("DataAccessAnyInCollectionCondition for table {0} with Condition {1}", EntityName, Condition.ToString());

			return string.Format("DataAccessAnyInCollectionCondition for table {0}", EntityName);
		}
	}
}
