/*
 * Builds one day's duty status log for a driver from Geotab and stores it as a JArray in
 * ResultProperty. Each entry gets phase lengths, end times, annotation comments and geocoded
 * addresses. The day comes from DateProperty when it holds a DateTime, otherwise today. When the
 * day's earliest entry is not at midnight, the handler searches back up to seven earlier days for
 * the latest prior entry and inserts it at the front, restated as starting at midnight. If the
 * manager is missing or no entry is found at all, the NoDataHandlers run instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabRetrieveDutyLogsForDayHandler : SharedActionHandler
    {
        public string DateProperty { get; set; }

        public string DriverInfoProperty { get; set; }

        public string DeviceInfoProperty { get; set; }

        public string ResultProperty { get; set; }

        /// <summary>
        /// These run in list order only when nothing is stored. The first whose result is not
        /// Continue stops the chain and makes this handler return false; otherwise it returns true.
        /// </summary>
        public List<IDynamicFormActionHandler> NoDataHandlers { get; set; }

        public GeotabRetrieveDutyLogsForDayHandler()
        {
            this.NoDataHandlers = new List<IDynamicFormActionHandler>();
        }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var geotab = ServiceRegistry.RequestService<GeotabManager>();
            if (geotab != null)
            {
                var driver = context.GetProperty(this.DriverInfoProperty) as JObject;
                // A missing driver, or one that is not a JObject, leaves driverId null, and null
                // is still sent as the userSearch filter.
                var driverId = driver?.SelectToken("$.id");

                var date = DateTime.Today.Date;
                var property = context.GetProperty(this.DateProperty);
                if (property is DateTime)
                {
                    date = (DateTime)property;
                }

                // The window runs from 00:00 of day D to 00:00 of day D+1, so it covers exactly
                // one calendar day.
                var logData = await geotab.GetData("DutyStatusLog", new List<Tuple<string, string, object>>
                {
                    new Tuple<string, string, object>(string.Empty, "fromDate", date.Date),
                    new Tuple<string, string, object>(string.Empty, "toDate", date.Date.AddDays(1)),
                    new Tuple<string, string, object>("userSearch", "id", driverId)
                });

                var ja = new JArray(logData.SelectTokens("result[*]").ToList());

                if (ja.Any())
                {
                    foreach (var item in ja)
                    {
                        // Only the first annotation is fetched. Its comment is copied onto the
                        // entry as annotationText, and an entry whose lookup returns nothing gets
                        // no annotationText.
                        if (item.SelectTokens("annotations[*]").Any())
                        {
                            var annotationId = (string)item.SelectToken("annotations[0].id");
                            var annotationData = await geotab.GetData("AnnotationLog", new List<Tuple<string, string, object>> { new Tuple<string, string, object>(string.Empty, "id", annotationId) });
                            var annotation = new JArray(annotationData.SelectTokens("result[*]").ToList());
                            if (annotation.Any())
                            {
                                item["annotationText"] = annotation.First().Value<string>("comment");
                            }
                        }
                    }
                }

                // Times are converted to local time and sorted, so the first element is the day's
                // earliest change whatever order the results came in.
                List<StateChange> stateChanges = ja.Select(s => new StateChange
                {
                    Id = s["id"].ToString(),
                    State = s["status"].ToString(),
                    ChangeTime = s.Value<DateTime>("dateTime").ToLocalTime()
                }).OrderBy(c => c.ChangeTime).ToList();

                // A first change at 00:00 local time (seconds are not checked) means the day
                // already starts with a known status. The list is then finished and stored without
                // looking back.
                if (stateChanges.Any() && stateChanges.First().ChangeTime.Hour == 0 && stateChanges.First().ChangeTime.Minute == 0)
                {
                    ja.CalculatePhases();
                    await this.GeocodeAddresses(geotab, ja);
                    context.UpdateBag(this.UpdateSource, this.ResultProperty, ja, false, false);
                    return true;
                }

                var hasStartPoint = false;
                // The lookback starts at the previous day, and each pass queries one whole day.
                var dateIterator = date.AddDays(-1);

                while (!hasStartPoint)
                {
                    var extra = await geotab.GetData("DutyStatusLog", new List<Tuple<string, string, object>>
                    {
                        new Tuple<string, string, object>(string.Empty, "fromDate", dateIterator.Date),
                        new Tuple<string, string, object>(string.Empty, "toDate", dateIterator.Date.AddDays(1)),
                        new Tuple<string, string, object>("userSearch", "id", driverId)
                    });

                    var ja2 = new JArray(extra.SelectTokens("result[*]").ToList());

                    if (ja2.Any())
                    {
                        var sc = ja2.Select(s => new StateChange
                        {
                            Id = s["id"].ToString(),
                            State = s["status"].ToString(),
                            ChangeTime = s.Value<DateTime>("dateTime").ToLocalTime()
                        }).OrderBy(c => c.ChangeTime).ToList();
                        // The latest entry of that earlier day is the status still in effect when
                        // the requested day begins.
                        var firstItem = ja2.FirstOrDefault(a => a.Value<string>("id") == sc.Last().Id);
                        if (firstItem != null)
                        {
                            // Its time is rewritten to the requested day's local midnight in UTC,
                            // so its phase is measured from midnight and it sorts first in
                            // CalculatePhases.
                            firstItem["dateTime"] = date.Date.ToUniversalTime();
                            if (firstItem.SelectTokens("annotations[*]").Any())
                            {
                                var annotationId = (string)firstItem.SelectToken("annotations[0].id");
                                var annotationData = await geotab.GetData("AnnotationLog", new List<Tuple<string, string, object>> { new Tuple<string, string, object>(string.Empty, "id", annotationId) });
                                var annotation = new JArray(annotationData.SelectTokens("result[*]").ToList());
                                if (annotation.Any())
                                {
                                    firstItem["annotationText"] = annotation.First().Value<string>("comment");
                                }
                            }

                            // Inserting at index 0 puts the carried-over entry before the day's
                            // own entries in the stored array.
                            ja.Insert(0, firstItem);
                            ja.CalculatePhases();
                            await this.GeocodeAddresses(geotab, ja);
                            context.UpdateBag(this.UpdateSource, this.ResultProperty, ja, false, false);
                            return true;
                        }
                    }

                    dateIterator = dateIterator.AddDays(-1);

                    // For day D, the passes query D-1 through D-7. After D-7 the iterator is D-8,
                    // the difference is 8, and the search stops.
                    if ((date - dateIterator).TotalDays > 7)
                    {
                        hasStartPoint = true;

                        // After seven empty days, the day's own entries are stored as they are. If
                        // there are none either, control falls through to the NoDataHandlers.
                        if (ja.Any())
                        {

                            ja.CalculatePhases();
                            await this.GeocodeAddresses(geotab, ja);
                            context.UpdateBag(this.UpdateSource, this.ResultProperty, ja, false, false);
                            return true;
                        }
                    }
                }
            }

            foreach (var h in this.NoDataHandlers)
            {
                h.SetProfilerRun(this.InstanceId);
                var noDataResult = await h.CallHandler(new DynamicFormAction(Actions.ActionType.NavigateNext), context);
                if (noDataResult.Result != HandlerResults.Continue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the location of every entry that has one and requests all their addresses from
        /// the manager in one call. Each formattedAddress is written back as addressDetail, matched
        /// to entries by position, so the response order must follow the request order. Nothing is
        /// sent when no entry has a location.
        /// </summary>
        private async Task<JArray> GeocodeAddresses(GeotabManager geotab, JArray ja)
        {
            var coords = new JArray();
            foreach (var jToken in ja)
            {
                if (jToken["location"] != null)
                {
                    var location = jToken.SelectToken("$.location");

                    var x = (string)location.SelectToken("$.location.x");
                    var y = (string)location.SelectToken("$.location.y");
                    var coord = new JObject
                    {
                        {"x", x},
                        {"y", y}
                    };

                    coords.Add(coord);
                }
            }

            if (coords.Any())
            {
                var respCoords = await geotab.GetAddresses(coords);
                var results = new JArray(((JToken)respCoords).SelectTokens("result[*]").ToList());

                int index = 0;
                foreach (var jToken in ja)
                {
                    if (jToken["location"] != null)
                    {
                        jToken["addressDetail"] = (string)results[index++]["formattedAddress"];
                    }
                }
            }

            return ja;
        }
    }
}
