/*
 * Copies a scanned barcode into bag properties. PropertyName receives the barcode, and
 * RawBarcodePropertyName optionally receives the raw form. For GS1 codes, each application
 * identifier listed in AIMapping is written to its mapped property.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanActionPopulatePropertyHandler : ScanActionHandler
    {
        public string RawBarcodePropertyName { get; set; }

        public string PropertyName { get; set; }

        public List<Tuple<string, string>> AIMapping { get; set; }  // AI, Property

        public bool ReParseGS1Barcode { get; set; }

        protected override Task<bool> ProcessBarcodeScan(BarcodeData barcode, EvaluationContext context)
        {
            if (barcode.IsGS1Barcode && AIMapping != null)
            {
                if (ReParseGS1Barcode)
                {
                    // Re-parsing builds a fresh BarcodeData from the raw code. Only this method's
                    // local reference changes, and the PropertyName write below then uses the
                    // re-parsed Barcode.
                    barcode = new BarcodeData(barcode.RawBarcode);
                }

                if (barcode.GS1AIs != null)
                {
                    foreach (var map in AIMapping)
                    {
                        string aiValue = null;
                        // An AI absent from the barcode leaves its mapped property untouched.
                        if (barcode.GS1AIs.TryGetValue(map.Item1, out aiValue))
                        {
                            context.UpdateBag(UpdateSource, map.Item2, aiValue, false, false);
                        }
                    }
                }
            }

            context.UpdateBag(UpdateSource, PropertyName, barcode.Barcode, false, false);
            if (!string.IsNullOrEmpty(RawBarcodePropertyName))
            {
                context.UpdateBag(UpdateSource, RawBarcodePropertyName, barcode.RawBarcode, false, false);
            }

            return Task.FromResult(true);
        }
    }
}
