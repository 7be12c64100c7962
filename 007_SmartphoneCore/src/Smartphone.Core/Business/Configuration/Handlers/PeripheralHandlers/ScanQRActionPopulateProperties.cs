/*
 * Provides two QR-scan handlers that copy a scan result into the evaluation context. One stores
 * the whole token in a single property. The other copies named fields into bag properties and
 * writes designated fields to application settings.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Settings;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanQRActionPopulatePropertyHandler : ScanQRActionHandler
    {
        public string PropertyName { get; set; }

        protected override void ProcessQRScan(JToken result, EvaluationContext context)
        {
            // The token is stored as it is, including a null result.
            context.UpdateBag(UpdateSource, PropertyName, result, false, false);
        }
    }

    public class ScanQRActionPopulatePropertiesHandler : ScanQRActionHandler
    {
        public ScanQRActionPopulatePropertiesHandler()
        {
            // Both lists start empty, so the loops below do nothing when the handler is
            // unconfigured.
            Properties = new List<Tuple<string, string>>();
            SpecialProperties = new List<Tuple<string, QRPropertyType>>();
        }

        public List<Tuple<string, string>> Properties { get; set; }

        public List<Tuple<string, QRPropertyType>> SpecialProperties { get; set; }

        protected override void ProcessQRScan(JToken result, EvaluationContext context)
        {
            if (result == null)
            {
                return;
            }

            foreach (var item in Properties)
            {
                // Item1 is the key in the scanned token and Item2 is the bag property. Missing
                // keys are skipped, so existing values stay.
                var jvalue = result[item.Item1];
                if (jvalue != null)
                {
                    context.UpdateBag(UpdateSource, item.Item2, jvalue, false, false);
                }
            }

            foreach (var special in SpecialProperties)
            {
                var jvalue = result[special.Item1];
                if (jvalue != null)
                {
                    // These fields go to the static AppSettings instead of the bag. Any other
                    // QRPropertyType value is ignored.
                    switch (special.Item2)
                    {
                        case QRPropertyType.ProvisioningUrl:
                            AppSettings.ProvisioningUrl = jvalue.ToString();
                            break;
                        case QRPropertyType.MCSProvisioningUrl:
                            AppSettings.MCSProvisioningUrl = jvalue.ToString();
                            break;
                    }
                }
            }
        }
    }
}
