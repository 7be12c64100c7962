using System.Linq;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicRadioButtonsControl : DynamicControl
    {
        public DynamicRadioButtonsControl() : base()
        {
            ControlType = DynamicControlType.RadioButtons;
            // Example: 24 becomes 22 for OpenSans or when no theme is set.
            FontSize = FontSizeHelper.GetAdjustedSize(24);
        }

        public float FontSize { get; set; }

        /// <summary>
        /// This property can be used to get a custom (static) set of options from a redis configuration
        /// </summary>
        public string DataSourceProperty { get; set; }

        /// <summary>
        /// Property used for setting the delivered value when a dynamic source is chosen
        /// </summary>
        public string ValueProperty { get; set; }

        /// <summary>
        /// Property used for setting the description (i.e. shown in the UI) when a dynamic source is chosen
        /// </summary>
        public string DescriptionProperty { get; set; }
    }
}
