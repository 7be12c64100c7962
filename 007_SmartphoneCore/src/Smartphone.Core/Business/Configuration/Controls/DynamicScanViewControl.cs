/*
 * Describes a scan view control sized by a fixed height or a height percentage, with an optional
 * list of barcode type names that starts null.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicScanViewControl : DynamicControl, IScanViewControl
    {
        public DynamicScanViewControl()
        {
            ControlType = DynamicControlType.ScanView;
        }

        public int FixedHeight { get; set; }
        public int HeightPercentage { get; set; }
        public List<string> CustomBarcodeTypes { get; set; }
    }
}
