namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a group of checkboxes.
    /// </summary>
    public class DynamicWheelCheckControl : DynamicControl
    {
        /// <summary>
        /// Sets ControlType so that a renderer treats this as a wheel check group.
        /// </summary>
        public DynamicWheelCheckControl()
        {
            // WheelCount starts at 0 and ShowTrailer at false until they are assigned.
            ControlType = DynamicControlType.WheelCheck;
        }

        /// <summary>
        /// The number of checkboxes to display.
        /// </summary>
        public int WheelCount { get; set; }

        /// <summary>
        /// Whether to show the last checkbox as a special character or number indicating 'more'
        /// </summary>
        public bool ShowTrailer { get; set; }
    }
}
