/*
 * Holds one scan and keeps the text as received next to the result of BarcodeParser.Parse. For a
 * GS1 barcode that holds the configured AI, Barcode is that AI's value and GS1AIs holds every
 * parsed AI. Otherwise Barcode is the raw text without one trailing control character. The
 * constructor marks the scan as Manual.
 */
using System.Collections.Generic;
using Smartphone.Core.Framework.BarcodeParsing;

namespace Smartphone.Core.Device.Scanning
{
    public class BarcodeData
    {
        public string Barcode { get;  private set; }

        public string RawBarcode { get; private set; }

        // cause the user can actually modify the scan type
        // A scan can either be Manual or Scanned
        public ScanType ScanType { get; set; }

        public bool IsGS1Barcode { get; set; }
        
        public Dictionary<string,string> GS1AIs {get; set;}

        public BarcodeData(string barcode)
        {
            ScanType = ScanType.Manual;
            SetBarcode(barcode);
        }

        public void SetBarcode(string barcode)
        {
            RawBarcode = barcode;
            var parsedBarcode = BarcodeParser.Parse(barcode);
            Barcode = parsedBarcode.Barcode;
            IsGS1Barcode = parsedBarcode.IsGS1;
            GS1AIs = parsedBarcode.AIs;
        }
    }
}
