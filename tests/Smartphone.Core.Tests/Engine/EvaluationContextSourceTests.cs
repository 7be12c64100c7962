using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers;
using Smartphone.Core.Business.DynamicForms;
using Xunit;

namespace Smartphone.Core.Tests.Engine
{
    [Collection("ServiceRegistry")]
    public class EvaluationContextSourceTests
    {
        static Process NewProcess(JObject parameter = null, params IProcessActionHandler[] handlers)
        {
            var config = new DynamicProcessConfig
            {
                ProcessConfigId = "Scopes",
                Processes = new List<DynamicProcess> { new DynamicProcess { ProcessId = "Scopes", DestinationPageId = "Page", Handlers = new List<IProcessActionHandler>(handlers) } },
                Pages = new List<DynamicPage> { new DynamicPage { PageId = "Page" } }
            };
            return new Process(config, parameter);
        }

        static string Read(EvaluationContext context, string name, EvaluationContextSource scope) => context.GetProperty(name, scope)?.ToString();

        [Fact]
        public void BagScopesUseTheProcessBagAndProcessBagFromParentPrefersTheParent()
        {
            var parent = NewProcess();
            var child = NewProcess();
            var context = EvaluationContext.Create(child, parent);

            foreach (var scope in new[] { EvaluationContextSource.Bag, EvaluationContextSource.CurrentPropertyBag, EvaluationContextSource.CurrentProcess,
                                          EvaluationContextSource.FormPropertyValues, EvaluationContextSource.ProcessPropertyValues, EvaluationContextSource.Root })
            {
                context.UpdateBag(scope, scope.ToString(), "set");
                Assert.Equal("set", child.PropertyBag[scope.ToString()]);
                Assert.Equal("set", context.GetProperty(scope.ToString(), scope));
            }

            context.UpdateBag(EvaluationContextSource.ProcessBagFromParent, "Shared", "parent");
            Assert.Equal("parent", parent.PropertyBag["Shared"]);
            Assert.Null(child.PropertyBag["Shared"]);

            // without a parent process it is the process's own bag
            EvaluationContext.Create(child).UpdateBag(EvaluationContextSource.ProcessBagFromParent, "Shared", "own");
            Assert.Equal("own", child.PropertyBag["Shared"]);
        }

        [Fact]
        public void ItemScopesFollowTheItemInHand()
        {
            var process = NewProcess();
            process.PropertyBag.UpdateBag("Name", "bag");
            var context = EvaluationContext.Create(process);
            var item = new JObject { ["Name"] = "item" };
            var isItem = new EqualityCondition { PropertyName = "Name", ComparisonValue = "item" };

            // Item is the item being evaluated, else the bag; CurrentState is what the context reads at the moment
            Assert.Equal("bag", Read(context, "Name", EvaluationContextSource.Item));
            Assert.Equal("bag", Read(context, "Name", EvaluationContextSource.CurrentState));
            isItem.ContextSource = EvaluationContextSource.Item;
            Assert.True(context.Evaluate(isItem, item));
            isItem.ContextSource = EvaluationContextSource.CurrentState;
            Assert.True(context.Evaluate(isItem, item));

            using (context.WithCurrentItem(item))
            {
                // SubItem, Current and RemoteStore read the current item; Item stays on the bag outside an evaluation of the item
                Assert.Equal("item", Read(context, "Name", EvaluationContextSource.SubItem));
                Assert.Equal("item", Read(context, "Name", EvaluationContextSource.Current));
                Assert.Equal("item", Read(context, "Name", EvaluationContextSource.RemoteStore));
                Assert.Equal("bag", Read(context, "Name", EvaluationContextSource.Item));

                context.UpdateBag(EvaluationContextSource.SubItem, "Seen", true);
                Assert.True(item.Value<bool>("Seen"));
            }

            Assert.Equal("bag", Read(context, "Name", EvaluationContextSource.SubItem));
        }

        [Fact]
        public void ParameterAndGroupFirstTokenReadAndWriteTheirOwnTokens()
        {
            var parameter = new JObject { ["Order"] = new JObject { ["No"] = "42" } };
            var process = NewProcess(parameter);
            var context = EvaluationContext.Create(process);

            // the process's start object is what SelectTokenPropertyGenerator reads by default
            Assert.Equal("42", context.GetValue(new SelectTokenPropertyGenerator { ObjectName = "Order", Path = "No" })?.ToString());
            context.UpdateBag(EvaluationContextSource.Parameter, "Seen", "yes");
            Assert.Equal("yes", parameter.Value<string>("Seen"));

            var group = new JArray(new JObject { ["Id"] = "first" }, new JObject { ["Id"] = "second" });
            using (context.WithCurrentItem(group))
            {
                Assert.Equal("first", Read(context, "Id", EvaluationContextSource.GroupFirstToken));
                context.UpdateBag(EvaluationContextSource.GroupFirstToken, "Sent", true);
                Assert.True(group[0].Value<bool>("Sent"));
            }
            using (context.WithCurrentItem(group[1]))
            {
                Assert.Equal("second", Read(context, "Id", EvaluationContextSource.GroupFirstToken));
            }
        }

        [Fact]
        public async Task CompletedChildProcessRemovesItsObjectFromTheParentsListAndResetsItsProperties()
        {
            var line = new JObject { ["Sku"] = "A" };
            var parent = NewProcess();
            parent.PropertyBag.UpdateBag("Lines", new JArray(line, new JObject { ["Sku"] = "B" }));

            var completed = new ProcessAction(ProcessActionType.ProcessCompleted);
            var child = NewProcess(line,
                new DeleteExistingObjectFromCollectionHandler { ProcessActionInfo = completed, CollectionMetadataProperty = "Lines" },
                new ResetPropertiesHandler { ProcessActionInfo = completed, Properties = new List<string> { "Draft" } });
            child.PropertyBag.UpdateBag("Draft", "x");

            Assert.True(await child.ProcessEvent(completed, parent, CancellationToken.None));

            var lines = (JArray)parent.PropertyBag["Lines"];
            Assert.Equal("B", Assert.Single(lines).Value<string>("Sku"));
            Assert.Null(child.PropertyBag["Draft"]);
        }
    }
}
