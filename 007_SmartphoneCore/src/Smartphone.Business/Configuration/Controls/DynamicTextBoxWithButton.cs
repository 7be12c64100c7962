namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a text box and button combination control.
    /// </summary>
    public class DynamicTextBoxWithButton : DynamicControl
    {
        /// <summary>
        /// Sets ControlType so that a renderer treats this as a text box with a button. The
        /// nullable options stay null until set, keeping an unset value apart from an explicit
        /// false.
        /// </summary>
        public DynamicTextBoxWithButton()
        {
            // FontSize is not set here and stays 0 until assigned.
            ControlType = DynamicControlType.TextBoxWithButton;
        }

        /// <summary>
        /// Whether the textbox is read-only. Note that a button with a forward action is required.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The name of the image resource (a jpg file stored within the project resources folder).
        /// Note that if a call back is not specified then this image is used as the button. If a call back is specified
        /// then this image is placed in a label to the left of the textbox.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Whether the image name refers to a locale specific location or the standard image location.
        /// Only relevant to the callback type (when specified).
        /// </summary>
        public bool SourceImageFromIsolatedStorage { get; set; }

        /// <summary>
        /// The size of the font.
        /// </summary>
        public float FontSize { get; set; }

        /// <summary>
        /// Whether to display an image as the button text
        /// </summary>
        public bool VectorImage { get; set; }

        /// <summary>
        /// If vector image is true then this is the text / ionic character to render
        /// </summary>
        public string VectorText { get; set; }

        /// <summary>
        /// The vector font style to use
        /// </summary>
        public VectorFontStyle? VectorStyle { get; set; }

        /// <summary>
        /// The regex to match against on input
        /// </summary>
        public string AllowableCharacterRegex { get; set; }

        /// <summary>
        /// Whether to allow all input or not
        /// </summary>
        public bool AllowAllInput { get; set; }

        /// <summary>
        /// Whether to display the dialog control hint on this control (overrides application settings)
        /// </summary>
        public bool? DisplayHintText { get; set; }

        /// <summary>
        /// Supresses OS level auto complete functionality.
        /// </summary>
        public bool? SuppressAutoComplete { get; set; }

        /// <summary>
        /// Whether to auto resize the font so that it fits the display
        /// </summary>
        public bool AutoResizeText { get; set; }

        /// <summary>
        /// Whether to convert the input to upper case automatically
        /// </summary>
        public bool DefaultToUpperCase { get; set; }
    }
}
