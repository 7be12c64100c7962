using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers;
using Smartphone.Core.Business.DynamicForms;
using Xunit;

namespace Smartphone.Core.Tests.Geotab
{
    /// <summary>
    /// CalculateGeotabWorkPhaseHandler: each duty status log of a day (Geotab's UTC times) gets how long its phase lasted, in local time:
    /// until the next status, the last one until the end of its day or, today, until now.
    /// </summary>
    [Collection("ServiceRegistry")]
    public class WorkPhaseTests
    {
        static JObject Log(string id, string status, DateTime local) => new JObject { ["id"] = id, ["status"] = status, ["dateTime"] = local.ToUniversalTime() };

        static Dictionary<string, JToken> Calculate(params JObject[] logs)
        {
            var config = new DynamicProcessConfig
            {
                ProcessConfigId = "Logs",
                Processes = new List<DynamicProcess> { new DynamicProcess { ProcessId = "Logs", DestinationPageId = "Page" } },
                Pages = new List<DynamicPage> { new DynamicPage { PageId = "Page" } }
            };
            var context = EvaluationContext.Create(new Process(config));
            context.UpdateBag(EvaluationContextSource.Bag, "Logs", new JArray(logs));

            new CalculateGeotabWorkPhaseHandler { StateInformationProperty = "Logs" }.CallHandler(new DynamicFormAction(ActionType.NavigateNext), context).Wait();

            return ((JArray)context.GetProperty("Logs", EvaluationContextSource.Bag)).ToDictionary(l => (string)l["id"]);
        }

        [Fact]
        public void APastDaysPhasesLastUntilTheNextStatusAndTheLastUntilMidnight()
        {
            var day = new DateTime(2024, 3, 1);
            var logs = Calculate(Log("on", "ON", day.AddHours(10.5)), Log("off", "OFF", day), Log("d", "D", day.AddHours(6)), Log("rest", "OFF", day.AddHours(11)));

            Assert.Equal(new[] { "6 h 00 m", "4 h 30 m", "0 h 30 m", "13 h 00 m" }, new[] { "off", "d", "on", "rest" }.Select(id => (string)logs[id]["length"]));
            Assert.Equal(day.AddHours(10.5).ToString("HH:mm zzz"), (string)logs["d"]["endTime"]);
            Assert.Equal(day.AddDays(1).ToString("HH:mm zzz"), (string)logs["rest"]["endTime"]);
            Assert.Equal(day.AddHours(6), logs["d"].Value<DateTime>("startTimeLocal"));
        }

        [Fact]
        public void TodaysLastPhaseLastsUntilNow()
        {
            var before = DateTime.Now;
            var logs = Calculate(Log("off", "OFF", DateTime.Today));
            var after = DateTime.Now;

            Assert.Contains((string)logs["off"]["endTime"], new[] { before.ToString("HH:mm zzz"), after.ToString("HH:mm zzz") });
            Assert.Contains((string)logs["off"]["length"], new[] { before, after }.Select(t => $"{(t - DateTime.Today).Hours} h {(t - DateTime.Today).Minutes:D2} m"));
        }
    }
}
