using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describes a view for scanning barcodes on a layout.
    /// </summary>
    public class LayoutScanViewDefinition : LayoutControlDefinition, IScanViewControl
    {
        public override LayoutControlType Type { get { return LayoutControlType.ScanView; } }

        /// <summary>
        /// Both height settings are plain ints, so both read as zero when unset.
        /// </summary>
        public int FixedHeight { get; set; }
        public int HeightPercentage { get; set; }
        public List<string> CustomBarcodeTypes { get; set; }
    }
}
