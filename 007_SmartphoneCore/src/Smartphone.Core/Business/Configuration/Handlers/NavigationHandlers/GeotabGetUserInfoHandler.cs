/*
 * Looks up a Geotab User by the name held in a context property and passes the returned user's
 * name to the GeotabManager as the driver name. The two overrides build the search parameter and
 * consume the returned entity.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class GeotabGetUserInfoHandler : GeotabGetInfoHandler
    {
        public string UserNameProperty { get; set; }

        public override string GeotabEntityType => "User";

        public override List<Tuple<string, string, object>> LoadGeotabParams(EvaluationContext context)
        {
            var name = context.GetProperty(UserNameProperty);
            // A null or empty name yields null instead of a parameter list. A non-empty name
            // becomes a single unscoped "name" filter, whose first tuple element is empty.
            if (name != null && !string.IsNullOrEmpty(name.ToString()))
            {
                return new List<Tuple<string, string, object>>() { new Tuple<string, string, object>(string.Empty, "name", name.ToString()) };
            }

            return null;
        }

        public override bool ProcessResult(GeotabManager mgr, JToken data, EvaluationContext context)
        {
            if (data != null)
            {
                var driverName = (string)data.SelectToken("$.name");
                mgr.SetDriverName(driverName);
            }

            return true;
        }
    }
}
