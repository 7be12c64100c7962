/*
 * Sizing and barcode settings for a scan view: a fixed height, a height percentage, and a list of
 * custom barcode types.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Device.Scanning;

namespace Smartphone.Core.Business.Configuration
{
    public interface IScanViewControl
    {
        int FixedHeight { get; set; }
        int HeightPercentage { get; set; }
        List<string> CustomBarcodeTypes { get; set; }
    }
}
