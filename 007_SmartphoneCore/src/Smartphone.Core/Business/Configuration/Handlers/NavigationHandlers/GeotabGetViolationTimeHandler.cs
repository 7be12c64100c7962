/*
 * Queries DutyStatusAvailability for the driver held in a context property. It turns the remaining
 * time of one configured availability type into an absolute local end time, stored in the context
 * under PropertyName. Several result entries are accepted, since ExpectSingleResult is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabGetViolationTimeHandler : GeotabGetInfoHandler
    {
        public string DriverInfoProperty { get; set; }

        public override string GeotabEntityType => "DutyStatusAvailability";

        public override bool ExpectSingleResult => false;

        public string ViolationType { get; set; }

        public override List<Tuple<string, string, object>> LoadGeotabParams(EvaluationContext context)
        {
            var driver = context.GetProperty(DriverInfoProperty) as JObject;
            if (driver != null)
            {
                // The driver's "id" token is sent as a "userSearch" scoped filter. A missing
                // property or one that is not a JObject yields null instead.
                var driverId = driver.SelectToken("$.id");
                return new List<Tuple<string, string, object>>() { new Tuple<string, string, object>("userSearch", "id", driverId) };
            }

            return null;
        }

        public override bool ProcessResult(GeotabManager mgr, JToken data, EvaluationContext context)
        {
            if (!string.IsNullOrEmpty(ViolationType) && !string.IsNullOrEmpty(PropertyName))
            {
                // Walks every availabilities entry of every result item and takes the first whose
                // "type" equals ViolationType. For example, a duration of "02:15:00" parsed at
                // 14:00 stores 16:15 today and returns false. A missing type, an unparsable
                // duration or an unset ViolationType or PropertyName returns true.
                var availabilitiesTokens = data.SelectTokens("$.[*].availabilities[*]");
                var violationToken = availabilitiesTokens.FirstOrDefault(t => t.Value<string>("type") == ViolationType);
                TimeSpan violationTime;
                if (violationToken != null && TimeSpan.TryParse(violationToken.Value<string>("duration"), out violationTime))
                {
                    var violationEnd = DateTime.Now.Add(violationTime);
                    context.UpdateBag(EvaluationContextSource.Default, PropertyName, violationEnd, false, false);
                    return false;
                }
            }

            return true;
        }
    }
}
