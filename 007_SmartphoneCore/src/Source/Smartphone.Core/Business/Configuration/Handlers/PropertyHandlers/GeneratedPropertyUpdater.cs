/*
 * Writes a value generated at run time into one property of a JSON object. PropertyType picks the
 * kind of value: the current time in several forms, a new GUID string, GPS data or UTC ticks.
 * UpdateProperty chooses the value in a switch and then serialises it with JToken.FromObject; the
 * context and source arguments are not used. When no value comes out, the object is left untouched
 * rather than having the property set to null.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class GeneratedPropertyUpdater : IListPropertyUpdater
    {
        public string PropertyName { get; set; }
        public GeneratedPropertyType PropertyType { get; set; }

        public void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source)
        {
            // Stays null for an unmatched PropertyType or when GPS data is unavailable, and the
            // final check then makes the call a no-op.
            object value = null;
            switch (PropertyType)
            {
                case GeneratedPropertyType.DateTime:
                {
                    // UTC, unlike LocalTime and LocalDate below, which read the device's local
                    // clock.
                    value = DateTime.UtcNow;
                    break;
                }
                case GeneratedPropertyType.LocalTime:
                {
                    value = DateTime.Now;
                    break;
                }
                case GeneratedPropertyType.LocalDate:
                {
                    // Local date with the time part set to midnight, still held as a DateTime.
                    value = DateTime.Now.Date;
                    break;
                }
                case GeneratedPropertyType.DateTimeOffset:
                {
                    value = DateTimeOffset.Now;
                    break;
                }
                // Both enum values produce the string form of a new GUID, so the JSON always holds
                // a string and never a Guid struct.
                case GeneratedPropertyType.Guid:
                case GeneratedPropertyType.StringGuid:
                {
                    value = Guid.NewGuid().ToString();
                    break;
                }
                case GeneratedPropertyType.GpsPosition:
                {
                    var gpsService = ServiceRegistry.RequestService<IGpsPositionService>();
                    if (gpsService != null)
                    {
                        // Converts the whole position to one JSON token through AsJToken, whereas
                        // the next two cases copy a single coordinate.
                        value = gpsService.Position.AsJToken();
                    }
                    break;
                }
                case GeneratedPropertyType.Latitude:
                {
                    var gpsService = ServiceRegistry.RequestService<IGpsPositionService>();
                    if (gpsService?.Position != null)
                    {
                        value = gpsService.Position.Latitude;
                    }
                    break;
                }
                case GeneratedPropertyType.Longitude:
                {
                    var gpsService = ServiceRegistry.RequestService<IGpsPositionService>();
                    if (gpsService?.Position != null)
                    {
                        value = gpsService.Position.Longitude;
                    }
                    break;
                }
                case GeneratedPropertyType.CurrentTicks:
                {
                    // Ticks count 100-nanosecond intervals and are stored as a long JSON integer.
                    value = DateTime.UtcNow.Ticks;
                    break;
                }
                case GeneratedPropertyType.DateTimeMidnight:
                {
                    // DateTime.Today is local midnight, the same value LocalDate produces, offered
                    // here as a separate option.
                    value = DateTime.Today;
                    break;
                }
                case GeneratedPropertyType.DateTimeOffsetMidnight:
                {
                    // DateTime.Today has Local kind, so the offset becomes the device's current
                    // UTC offset at midnight.
                    value = new DateTimeOffset(DateTime.Today);
                    break;
                }
            }

            // Skipping null keeps any existing value in the property instead of overwriting it
            // with null.
            if (value != null)
            {
                jo[PropertyName] = JToken.FromObject(value);
            }
        }
    }
}
