using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Tests.Data;
using Xunit;

namespace Smartphone.Core.Tests.Forms
{
    [Collection("ServiceRegistry")]
    public class ProcessLogicTests
    {
        internal static Process NewProcess(string id, params IDynamicFormActionHandler[] handlers) => new Process(new DynamicProcessConfig
        {
            ProcessConfigId = id,
            Processes = new List<DynamicProcess> { new DynamicProcess { ProcessId = id, DestinationPageId = "Page" } },
            Pages = new List<DynamicPage> { new DynamicPage { PageId = "Page", Handlers = new List<IDynamicFormActionHandler>(handlers) } }
        });

        static DynamicFormAction Press(string button) => new DynamicFormAction(ActionType.ButtonPress) { Identifier = button };

        [Fact]
        public async Task TheLocalScopeIsTheProcessesBagSoAValidationMessageChecksThePagesValues()
        {
            var process = NewProcess("Page");
            var context = EvaluationContext.Create(process);
            context.UpdateBag(EvaluationContextSource.Local, "Email", "a@b.co");
            Assert.Equal("a@b.co", process.PropertyBag["Email"]);

            var email = new ValidationMessageHandler { Condition = new RegexCondition { PropertyName = "Email", Regex = "^[^@ ]+@[^@ ]+\\.[a-z]+$" } };
            Assert.Equal(HandlerResults.Continue, (await email.Handle(Press("Next"), context)).Result);

            // a context without a process keeps a bag of its own
            var own = EvaluationContext.FromItem(null);
            own.UpdateBag(EvaluationContextSource.Local, "Scratch", "x");
            Assert.Equal("x", own.GetProperty("Scratch", EvaluationContextSource.Local));
        }

        [Fact]
        public async Task ASubProcessPageReachesItsParentAndTheConditionalValidatorReadsTheCurrentPage()
        {
            var parent = NewProcess("Summary");
            parent.PropertyBag.UpdateBag("Site", "Leeds");
            var child = NewProcess("Depot",
                new SetHardcodedPropertyHandler { ActionInfo = Press("North"), PropertyName = "Depot", Value = "North depot", SetOnParentProcess = true },
                new UpdatePropertyHandler { ActionInfo = Press("North"), SourcePropertyName = "Site", DestinationPropertyName = "From" });
            ServiceRegistry.RegisterService(new TaskManager());
            var viewModel = new DynamicFormViewModelShared(parent);
            try
            {
                await viewModel.PushProcess(child);
                await child.ProcessEvent(Press("North"));

                Assert.Equal("North depot", parent.PropertyBag["Depot"]);
                Assert.Null(child.PropertyBag["Depot"]);
                Assert.Equal("Leeds", child.PropertyBag["From"]);

                var permit = new ConditionalValidator
                {
                    Condition = new NumericCompareCondition { PropertyName = "Qty", ComparisonValue = "5" },
                    TrueValidator = new AnyDataValidator(),
                    FalseValidator = new StringLengthValidator(0, 20)
                };
                child.PropertyBag.UpdateBag("Qty", "8");
                Assert.False(permit.Evaluate(""));
                child.PropertyBag.UpdateBag("Qty", "2");
                Assert.True(permit.Evaluate(""));
            }
            finally
            {
                ServiceRegistry.RemoveService<IDynamicFormViewModelShared>();
            }
        }

        [Fact]
        public void EachSetsControlsStandWhereTheSetStandsOnThePage()
        {
            static DynamicSetControl Set(string list) => new DynamicSetControl
            {
                SetControlType = DynamicControlType.Label, DynamicSourcePropertyName = list, DynamicIdProperty = "Id", DynamicDescriptionProperty = "Name"
            };
            var process = NewProcess("Crew");
            process.CurrentPage.Controls = new List<DynamicControl>
            {
                new DynamicLabelControl { ControlName = "Drivers" }, Set("DriverList"),
                new DynamicLabelControl { ControlName = "Mates" }, Set("MateList"),
                new DynamicLabelControl { ControlName = "End" }
            };
            process.PropertyBag.UpdateBag("DriverList", new JArray(new JObject { ["Id"] = "Ann" }, new JObject { ["Id"] = "Ben" }, new JObject { ["Id"] = "Cy" }));
            process.PropertyBag.UpdateBag("MateList", new JArray(new JObject { ["Id"] = "Di" }, new JObject { ["Id"] = "Ed" }));

            using (var storage = new AppStorage())
            {
                var db = new Database(() => new SQLiteDatabaseImplementation(Path.Combine(storage.Folder, "app.db3")));
                ServiceRegistry.RegisterService<IDatabase>(db);
                try
                {
                    Assert.Equal(new[] { "Drivers", "BBRES|Id|Ann", "BBRES|Id|Ben", "BBRES|Id|Cy", "Mates", "BBRES|Id|Di", "BBRES|Id|Ed", "End" },
                        process.FullControlSet().Select(c => c.ControlName));
                }
                finally
                {
                    ServiceRegistry.RemoveService<IDatabase>();
                    db.Close();
                }
            }
        }

        [Fact]
        public void ADateThatTheDateControlStoresShowsUnderADateTimeOffsetProperty()
        {
            var day = new DateTime(2025, 3, 14);

            Assert.Equal(new DateTimeOffset(day).ToString(), new PropertyMetadata { PropertyType = MetadataType.DateTimeOffset }.FormatValue(day));
        }
    }
}
