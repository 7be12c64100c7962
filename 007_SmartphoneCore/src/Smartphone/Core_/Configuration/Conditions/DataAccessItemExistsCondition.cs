/*
 * Looks up a record through the database, using PersistenceInfo and the passed value as the lookup
 * input, and is true when a record comes back. No registered database gives false.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class DataAccessItemExistsCondition : ConditionBase
	{
		public PersistenceInfo PersistenceInfo { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IDatabase db = ServiceRegistry.RequestService<IDatabase>();

			if (db == null)
				return false;

			return (db.GetJson(PersistenceInfo, value) != null);
		}

		public override string ToString()
		{
			// PropertyName comes from the base condition.
			return string.Format("DataAccessItemExistsCondition checking {0} based on {1}", PersistenceInfo.EntityName, PropertyName);
		}
	}
}
