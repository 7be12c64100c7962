/*
 * Works out the distance a Geotab device covered on one day from StatusData odometer readings and
 * writes it to ResultProperty. All five diagnostic sources are queried in a fixed order, and the
 * first one that returned any readings is used. The distance is the latest reading minus the
 * earliest, divided by 1000. A registered GeotabManager and a device JObject in the context are
 * both required.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabGetTotalMileageHandler : SharedActionHandler
    {
        /// <summary>
        ///     Name of the property to load for the DeviceInfo.
        /// </summary>
        public string DeviceInfoProperty { get; set; }

        /// <summary>
        ///     Name of the property to use to get date.
        /// </summary>
        public string DateProperty { get; set; }

        /// <summary>
        ///     Name of the property to use for result.
        /// </summary>
        public string ResultProperty { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var geotab = ServiceRegistry.RequestService<GeotabManager>();

            if (geotab != null)
            {
                // A missing or non-JObject device returns false, the only false path. A missing
                // manager returns true with nothing written.
                if (!(context.GetProperty(DeviceInfoProperty) is JObject deviceInfo)) return false;

                var deviceId = deviceInfo.SelectToken("$.id");

                // Defaults to local today at midnight. A DateTime in DateProperty replaces it
                // as-is, so any time of day moves the 24-hour window.
                DateTime date = DateTime.Today.Date;

                var val = context.GetProperty(DateProperty);
                if (val is DateTime tempDate) date = tempDate;

                var distToken = await RetrieveOdometerReadings(geotab, deviceId, date, "DiagnosticOdometerId").ConfigureAwait(false);
                var distOBDToken = await RetrieveOdometerReadings(geotab, deviceId, date, "DiagnosticOBDOdometerReaderId").ConfigureAwait(false);

                // The order of preference is DiagnosticOdometerId, then the OBD odometer, J1939,
                // J1708, and finally the odometer adjustment. Each query is still made even when
                // an earlier source already has readings.
                var tokens = distToken.Any() ? distToken : distOBDToken;
                var distJ1939Token = await RetrieveOdometerReadings(geotab, deviceId, date, "DiagnosticJ1939TotalVehicleDistanceId").ConfigureAwait(false);
                tokens = tokens.Any() ? tokens : distJ1939Token;
                var distJ1708Token = await RetrieveOdometerReadings(geotab, deviceId, date, "DiagnosticJ1708TotalVehicleDistanceId").ConfigureAwait(false);
                tokens = tokens.Any() ? tokens : distJ1708Token;

                var distAdjToken = await RetrieveOdometerReadings(geotab, deviceId, date, "DiagnosticOdometerAdjustmentId").ConfigureAwait(false);
                tokens = tokens.Any() ? tokens : distAdjToken;

                if (tokens.Any())
                {
                    // Readings are sorted by dateTime, so First and Last are the earliest and
                    // latest readings. For example, 120000 and 165500 give (165500 - 120000) /
                    // 1000 = 45.5. A single reading gives 0.
                    var tokenData = tokens.OrderBy(t => t.Value<DateTime>("dateTime"));
                    var maxDist = (tokenData.Last().Value<Double>("data") - tokenData.First().Value<Double>("data")) / 1000;
                    
                    if (!String.IsNullOrEmpty(ResultProperty))
                    {
                        // The result is written to the Default source, not UpdateSource. When no
                        // source has readings, nothing is written and any earlier value stays.
                        context.UpdateBag(EvaluationContextSource.Default, ResultProperty, maxDist);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches one diagnostic's StatusData for the 24 hours from date. A null response becomes
        /// an empty array, so callers can use Any without a null check.
        /// </summary>
        private async Task<JArray> RetrieveOdometerReadings(GeotabManager geotab, JToken deviceId, DateTime date, string type)
        {
            var distToken = await geotab.GetData("StatusData", new List<Tuple<String, String, object>>()
                {
                    new Tuple<string,string,object>(String.Empty, "fromDate", date),
                    new Tuple<string,string,object>(String.Empty, "toDate", date.AddDays(1)),
                    new Tuple<string,string,object>("deviceSearch", "id", deviceId),
                    new Tuple<string,string,object>("diagnosticSearch", "id", type)
                }).ConfigureAwait(false);

            if (distToken == null) return new Newtonsoft.Json.Linq.JArray();

            return new Newtonsoft.Json.Linq.JArray(distToken.SelectTokens("result[*]"));
        }
    }
}
