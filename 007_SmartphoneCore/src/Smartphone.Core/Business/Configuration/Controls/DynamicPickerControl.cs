/*
 * Describes a picker control bound to a data source, with flags for starting blank and for bold or
 * light label text. FontSize stays 0 unless configured, since the constructor does not set it.
 */
using Smartphone.Core.Business.Configuration.DataSources;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicPickerControl : DynamicControl
    {
        public DynamicPickerControl() : base()
        {
            ControlType = DynamicControlType.Picker;
        }

        public PickerDataSource DataSource { get; set; }

        public bool DefaultToBlank { get; set; }

        /// <summary>
        /// Allows for specifying a font size for the control
        /// </summary>
        public float FontSize { get; set; }

        public bool DisplayLabelInBold { get; set; }
        public bool DisplayLabelInLight { get; set; }

    }
}
