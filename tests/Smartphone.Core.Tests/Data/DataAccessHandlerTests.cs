using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Tests.Forms;
using Xunit;

namespace Smartphone.Core.Tests.Data
{
    [Collection("ServiceRegistry")]
    public class DataAccessHandlerTests
    {
        [Fact]
        public async Task ASubItemThatMoreThanOneChildFilterTakesIsAggregatedOnce()
        {
            using (var storage = new AppStorage())
            {
                var db = new Database(() => new SQLiteDatabaseImplementation(Path.Combine(storage.Folder, "app.db3")));
                ServiceRegistry.RegisterService<IDatabase>(db);
                try
                {
                    await db.SaveJson(new PersistenceInfo { EntityName = "Job", IdProperty = "Id" },
                        new JObject { ["Id"] = "7", ["Lines"] = new JArray(new JObject { ["Sku"] = "A1" }, new JObject { ["Sku"] = "B2" }) });
                    var process = ProcessLogicTests.NewProcess("Pick");
                    var aggregate = new DataAccessAggregateSubItemsHandler
                    {
                        EntityName = "Job", IdPropertyName = "Id", ParentIdPropertyName = "JobId", CollectionPath = "Lines[*]", ResultProperty = "Picked",
                        ChildFilterConditions = new List<Tuple<ICondition, ICondition>>
                        {
                            Tuple.Create<ICondition, ICondition>(null, new RegexCondition { PropertyName = "Sku", Regex = "^A" }),
                            Tuple.Create<ICondition, ICondition>(null, new RegexCondition { PropertyName = "Sku", Regex = "1$" })
                        }
                    };

                    await aggregate.Handle(new DynamicFormAction(ActionType.ButtonPress), EvaluationContext.Create(process));

                    var picked = (JArray)process.PropertyBag["Picked"];
                    Assert.Equal(new[] { "A1" }, picked.Select(l => l.Value<string>("Sku")));
                    Assert.Equal("7", picked[0].Value<string>("JobId"));
                }
                finally
                {
                    ServiceRegistry.RemoveService<IDatabase>();
                    db.Close();
                }
            }
        }
    }
}
