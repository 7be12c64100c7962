/*
 * Supplies the AnnotationLog query to GeotabGetInfoHandler. The query filters by the driver's id
 * and a date window, and all returned records are kept instead of only the first.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabGetAnnotationsHandler : GeotabGetInfoHandler
    {
        /// <summary>
        ///     Name of the property to load for the DriverInfo.
        /// </summary>
        public string DriverInfoProperty { get; set; }

        /// <summary>
        ///     Number of days to lookback for DutyStatusLogs.
        /// </summary>
        public int NumDays { get; set; }

        public override string GeotabEntityType => "AnnotationLog";

        public override bool ExpectSingleResult => false;

        /// <summary>
        ///     Name of the property to use to get date.
        /// </summary>
        public string DateProperty { get; set; }

        public override List<Tuple<String, String, object>> LoadGeotabParams(EvaluationContext context)
        {
            // Without a driver JObject the method returns null, and the base handler still passes
            // that null to GetData as the parameter list.
            if (context.GetProperty(DriverInfoProperty) is JObject driverInfo)
            {
                var driverSearch = driverInfo.SelectToken("$.id");

                List<Tuple<String, String, object>> retValue = new();
                DateTime fromDate = DateTime.UtcNow.Date;
                // With DateProperty set, the window is one day. A missing or non-DateTime value
                // falls back to local today, and toDate is fromDate plus one day, so a value of
                // day D asks for D up to D+1. Otherwise fromDate is today's UTC midnight minus
                // NumDays and no toDate is sent. With NumDays 3 the query starts three UTC days
                // back, and zero or a negative NumDays leaves it at today.
                if (!String.IsNullOrEmpty(DateProperty))
                {
                    var dateInfo = context.GetProperty(DateProperty);
                    if ((dateInfo == null) || (!(dateInfo is DateTime))) dateInfo = DateTime.Today.Date;
                    fromDate = (DateTime)dateInfo;
                    retValue.Add(new Tuple<string, string, object>(String.Empty, "toDate", fromDate.AddDays(1)));
                }
                else if (NumDays > 0)
                {
                    fromDate = fromDate.AddDays(-NumDays);
                }
                retValue.Add(new Tuple<string, string, object>(String.Empty, "fromDate", fromDate));
                // The driver's id token goes under userSearch. A driver with no id yields a null
                // token.
                retValue.Add(new Tuple<string, string, object>("userSearch", "id", driverSearch));
                return retValue;
            }

            return null;
        }
    }
}
