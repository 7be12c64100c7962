using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Json.ListOperations;
using Smartphone.Core.Business.DynamicForms;
using Xunit;

namespace Smartphone.Core.Tests.Forms
{
    [Collection("ServiceRegistry")]
    public class JsonListTests
    {
        static readonly JArray Lines = JArray.Parse("[ { 'Item': 'Box', 'Qty': 3 }, { 'Item': 'Pin', 'Qty': 1 }, { 'Item': 'Crate', 'Qty': 5 } ]".Replace('\'', '"'));

        static object Manipulate(JsonAggregator aggregator) => new JsonManipulator
        {
            Operations =
            {
                new FilterJsonListOperation { Condition = new NumericCompareCondition { PropertyName = "Qty", ComparisonValue = "1" } },
                new SortListJsonOperation { SortFields = new List<DynamicListSort> { new DynamicListSort("Qty", false, SortFieldType.Numeric) } }
            },
            Aggregator = aggregator
        }.ManipulateJson(EvaluationContext.FromBag(new PropertyBag()), Lines);

        [Fact]
        public void AManipulatorFiltersSortsAndAggregatesAList()
        {
            Assert.Equal(new[] { "Crate", "Box" }, ((JArray)Manipulate(null)).Select(line => line.Value<string>("Item")));
            Assert.Equal(2, Manipulate(new CountListJsonAggregator()));
            Assert.Equal(8, Manipulate(new SumListJsonAggregator { PropertyName = "Qty" }));
            Assert.Equal("Crate", Manipulate(new FirstOrDefaultJsonPropertyAggregator { TokenPath = "Item" }));
        }

        [Fact]
        public async Task LinesBuiltFromThePageAddUpInTheListAndItsTotal()
        {
            var config = new DynamicProcessConfig
            {
                ProcessConfigId = "Lines",
                Processes = new List<DynamicProcess> { new DynamicProcess { ProcessId = "Lines", DestinationPageId = "Page" } },
                Pages = new List<DynamicPage> { new DynamicPage { PageId = "Page" } }
            };
            var process = new Process(config);
            var context = EvaluationContext.Create(process);
            var add = new DynamicFormAction(ActionType.ButtonPress);
            var chain = new IDynamicFormActionHandler[]
            {
                new SetGeneratedPropertyHandler { PropertyName = "Value", PropertyOperation = new CalculatedPropertyGenerator { FirstProperty = "Qty", SecondProperty = "Price", Operation = CalculatedPropertyGenerator.CalculationOperation.Multiply } },
                new CreateSubObjectHandler
                {
                    DestinationObjectName = "Line",
                    SourceProperties = { new System.Tuple<string, string>("Item", "Item"), new System.Tuple<string, string>("Value", "Value") },
                    PropertyGenerators = { new System.Tuple<string, IPropertyGenerator>("Qty", new ChangeTypePropertyGenerator { PropertyName = "Qty", DesiredType = ChangeTypeEnum.Integer }) }
                },
                new AddObjectToListHandler { CollectionProperty = "Lines", AddPropertyName = "Line" },
                new SetGeneratedPropertyHandler { PropertyName = "Total", PropertyOperation = new ListTotalPropertyGenerator { ListProperty = "Lines", ValueProperty = "Value" } }
            };

            foreach (var (item, qty, price) in new[] { ("Box", "3", "20"), ("Crate", "2", "40") })
            {
                process.PropertyBag.UpdateBag("Item", item);
                process.PropertyBag.UpdateBag("Qty", qty);
                process.PropertyBag.UpdateBag("Price", price);
                foreach (var handler in chain)
                {
                    await handler.CallHandler(add, context);
                }
            }

            var lines = (JArray)process.PropertyBag["Lines"];
            Assert.Equal(new[] { "Box", "Crate" }, lines.Select(line => line.Value<string>("Item")));
            Assert.Equal(JTokenType.Integer, lines[1]["Qty"].Type);
            Assert.Equal(140, process.PropertyBag["Total"]);
        }
    }
}
