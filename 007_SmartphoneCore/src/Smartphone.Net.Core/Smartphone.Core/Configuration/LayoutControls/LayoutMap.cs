/*
 * Map control definition naming latitude and longitude properties, a second pair for the window,
 * window colour and alpha, a delayed-load flag and an optional height fraction.
 */
using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutMapDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.Map;

        public string LatitudeProperty { get; set; }
        public string LongitudeProperty { get; set; }

        public string WindowLatitudeProperty { get; set; }
        public string WindowLongitudeProperty { get; set; }
        public string WindowColor { get; set; }
        public float WindowAlpha { get; set; }

        public bool DelayLoad { get; set; }
        public double? HeightFraction { get; set; }
    }
}
