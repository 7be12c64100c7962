/*
 * Counts the records of one entity in the registered database, optionally only those matching a
 * condition; the entity name is either fixed by EntityName or read from a context property.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class DbCountValueGenerator : ValueGenerator
    {
        public string PropertyName { get; set; }

        public EvaluationContextSource? Source { get; set; }

        public string EntityName { get; set; }

        public ICondition Condition { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            var entityName = EntityName;
            if (string.IsNullOrEmpty(EntityName))
            {
                // Used only when EntityName is empty; ToString turns the property value into the
                // entity name.
                entityName = context.GetProperty(PropertyName, Source).ToString();
            }

            var db = ServiceRegistry.RequireService<IDatabase>();
            if (Condition != null)
            {
                // With a condition, all matching records are fetched and counted in memory instead
                // of through db.Count.
                return db.GetAllJson(entityName, Condition).Count();
            }

            return db.Count(entityName);
        }

        public override IEnumerable<string> GetDependencyProperties()
        {
            if (!string.IsNullOrEmpty(PropertyName))
                yield return PropertyName;
        }
    }
}
