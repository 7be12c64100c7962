namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a text view control.
    /// </summary>
    public class DynamicTextViewControl : DynamicControl
    {
        /// <summary>
        /// Sets ControlType so that a renderer treats this as a text view. The remaining options
        /// keep their type defaults: false, or null for the regex.
        /// </summary>
        public DynamicTextViewControl()
        {
            ControlType = DynamicControlType.TextView;
        }

        /// <summary>
        /// Whether the text is read-only
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Whether to process embedded media links
        /// </summary>
        public bool DetectLinks { get; set; }

        /// <summary>
        /// The regex to match against on input
        /// </summary>
        public string AllowableCharacterRegex { get; set; }

        /// <summary>
        /// Whether to allow all input or not
        /// </summary>
        public bool AllowAllInput { get; set; }
        /// <summary>
        /// Whether to convert the input to upper case automatically
        /// </summary>
        public bool DefaultToUpperCase { get; set; }
    }
}
