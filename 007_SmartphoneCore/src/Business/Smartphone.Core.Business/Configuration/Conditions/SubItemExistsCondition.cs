/*
 * Passes when any stored entity of a given type holds a collection item whose lookup field equals
 * the evaluated value.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class SubItemExistsCondition : ConditionBase
    {
        public string EntityName { get; set; }
        public ICondition FilterCondition { get; set; }
        public string CollectionPath { get; set; }
        public string LookupFieldName { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            // RequireService is used here, so the database must be registered before this
            // condition runs.
            IDatabase database = ServiceRegistry.RequireService<IDatabase>();

            // Every entity that matches FilterCondition is loaded and scanned, so cost grows with
            // the entity count.
            JArray entities = database.GetAllJson(this.EntityName, this.FilterCondition, null, 0, null, context);

            foreach(var entity in entities)
            {
                var list = entity.SelectTokens(this.CollectionPath);

                if (list != null)
                {
                    // The field is compared as a string with value.ToString(). A value of 42
                    // matches an item whose field reads "42". A null value matches nothing, so the
                    // result is false after the full scan.
                    var existing = list.FirstOrDefault(t => value != null && t.Value<string>(this.LookupFieldName) == value.ToString());

                    if (existing != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
