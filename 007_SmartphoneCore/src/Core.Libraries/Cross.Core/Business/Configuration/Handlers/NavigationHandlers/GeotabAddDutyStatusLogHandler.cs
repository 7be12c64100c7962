/*
 * Builds a Geotab DutyStatusLog JSON record from driver, device and status values in the context
 * and passes it to the shared GeotabManager. AddData receives IsUpdate so the record can be sent
 * as an update. The manager comes from the ServiceRegistry, or it is created and registered on
 * first use so the other Geotab handlers find the same instance. Update mode can also read an id
 * and a replacement timestamp, and a non-empty comment is attached as one annotation. If an input
 * is missing, nothing is sent. The handler returns true on every path.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;

using Serilog;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabAddDutyStatusLogHandler : SharedActionHandler
    {
        /// <summary>
        ///     Name of the property to load for the DeviceInfo.
        /// </summary>
        public string DeviceInfoProperty { get; set; }

        /// <summary>
        ///     Name of the property to load for the DriverInfo.
        /// </summary>
        public string DriverInfoProperty { get; set; }

        /// <summary>
        ///     Name of the property to load for the HOSEvent.
        /// </summary>
        public string HOSEventProperty { get; set; }

        /// <summary>
        ///     Name of the property to load for the Comment.
        /// </summary>
        public string CommentProperty { get; set; }

        /// <summary>
        ///     Name of the property to load for the Event Id.
        /// </summary>
        public string IdProperty { get; set; }

        /// <summary>
        ///     Name of the property to load for the Timestamp.
        /// </summary>
        public string TimestampProperty { get; set; }

        /// <summary>
        ///     If this is an update, the add will change to an update.
        /// </summary>
        public bool IsUpdate { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // When no manager exists, one is created and registered, so later RequestService calls
            // in the other Geotab handlers return this instance.
            var geotab = ServiceRegistry.RequestService<GeotabManager>();
            if (geotab == null)
            {
                geotab = new GeotabManager();
                ServiceRegistry.RegisterService(typeof(GeotabManager), geotab, false);
            }

            // Driver and device must be JObjects. Other types become null through the as cast, and
            // the log is then skipped. The status may be any non-null value and is sent as its
            // string form.
            var driverInfo = context.GetProperty(DriverInfoProperty) as Newtonsoft.Json.Linq.JObject;
            var deviceInfo = context.GetProperty(DeviceInfoProperty) as Newtonsoft.Json.Linq.JObject;
            var statusInfo = context.GetProperty(HOSEventProperty);

            String comment = null;

            // CommentProperty is optional. An empty name leaves comment null, which skips the
            // annotation.
            if (!String.IsNullOrEmpty(CommentProperty))
            {
                var commentInfo = context.GetProperty(CommentProperty);
                if (commentInfo != null) comment = commentInfo.ToString();
            }

            // All three inputs are required. If any one is missing, no request is made and the
            // handler still reports success.
            if ((deviceInfo != null) && (driverInfo != null) && (statusInfo != null))
            {
                // dateTime defaults to the current UTC time. In update mode it can be replaced by
                // a stored timestamp.
                JObject dutyStatusLog = new()
                {
                    ["dateTime"] = DateTime.UtcNow,
                    ["driver"] = driverInfo,
                    ["device"] = deviceInfo,
                    ["status"] = statusInfo.ToString()
                };

                // The id and timestamp are read only in update mode, so an add never carries an
                // id.
                if (IsUpdate)
                {
                    if (!String.IsNullOrEmpty(IdProperty))
                    {
                        var idValue = context.GetProperty(IdProperty);
                        if (idValue != null) dutyStatusLog["id"] = idValue.ToString();
                    }

                    if (!String.IsNullOrEmpty(TimestampProperty))
                    {
                        var timestampValue = context.GetProperty(TimestampProperty);
                        if (timestampValue != null)
                        {
                            // DateTimeOffset and DateTime values are converted to UTC. A string is
                            // parsed with the current culture first and then with the invariant
                            // culture, and text without a zone counts as local time. If neither
                            // parse succeeds, the current UTC time stays in place.
                            if (timestampValue is DateTimeOffset) dutyStatusLog["dateTime"] = ((DateTimeOffset)timestampValue).ToUniversalTime();
                            else if (timestampValue is DateTime) dutyStatusLog["dateTime"] = new DateTimeOffset(((DateTime)timestampValue).ToUniversalTime());
                            else if (timestampValue is String)
                            {
                                String timestampStr = timestampValue.ToString();
                                if (DateTime.TryParse(timestampStr, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AssumeLocal, out DateTime parsedTime) ||
                                    DateTime.TryParse(timestampStr, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out parsedTime))
                                {
                                    // The parsed local time is not converted to UTC here, so the
                                    // DateTimeOffset carries the local offset.
                                    dutyStatusLog["dateTime"] = new DateTimeOffset(parsedTime);
                                }
                            }
                        }
                    }
                }

                // The annotation repeats the driver and stamps its own current UTC time,
                // independent of any timestamp taken in update mode.
                if (!String.IsNullOrEmpty(comment))
                {
                    var annotations = new JObject
                    {
                        ["comment"] = comment,
                        ["dateTime"] = DateTime.UtcNow,
                        ["driver"] = driverInfo
                    };

                    dutyStatusLog["annotations"] = new JArray { annotations };
                }

                // The entity name and the IsUpdate flag go to AddData, which decides whether to
                // add or update.
                await geotab.AddData("DutyStatusLog", dutyStatusLog, IsUpdate).ConfigureAwait(false);
            }

            return true;
        }
    }
}
