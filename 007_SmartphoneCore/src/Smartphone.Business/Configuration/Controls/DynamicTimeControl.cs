namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a textbox and time picker control.
    /// </summary>
    public class DynamicTimeControl : DynamicControl
    {
        /// <summary>
        /// Adds no options of its own. Only the control type distinguishes it from the base
        /// control.
        /// </summary>
        public DynamicTimeControl()
        {
            ControlType = DynamicControlType.TimePicker;
        }
    }
}
