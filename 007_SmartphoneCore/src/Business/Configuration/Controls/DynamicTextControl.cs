namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Represents a textbox control.
    /// </summary>
    public class DynamicTextControl : DynamicControl
    {
        /// <summary>
        /// Sets ControlType so that a renderer treats this as a text box. The nullable options are
        /// null until set, which lets an unset value be told apart from an explicit false.
        /// </summary>
        public DynamicTextControl()
        {
            // Every instance built through this constructor starts as a TextBox. FontSize is not
            // set here and stays 0 until assigned.
            ControlType = DynamicControlType.TextBox;
        }

        /// <summary>
        /// Whether to display as password text.
        /// </summary>
        public bool Secure { get; set; }

        /// <summary>
        /// Whether hitting enter key will automatically submit the (valid) data.
        /// </summary>
        public bool Submit { get; set; }

        /// <summary>
        /// Whether to allow hitting enter key will submit even if the data is invalid.
        /// </summary>
        public bool SubmitInvalidData { get; set; }

        /// <summary>
        /// When using submit invalid data, whether to play a sound when the device both vibrates and plays an error sound on submit.
        /// </summary>
        public bool PlayErrorSoundOnInvalidSubmit { get; set; }

        /// <summary>
        /// The name of the image resource (a jpg file stored within the project resources folder).
        /// Note that this image is after any label, to the right of the textbox.
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Whether the image name refers to a locale specific location or the standard image location.
        /// </summary>
        public bool SourceImageFromIsolatedStorage { get; set; }

        /// <summary>
        /// Whether the label is displayed beside the control (horizonally) or above (vertically).
        /// </summary>
        public bool DisplayLabelBeside { get; set; }

        /// <summary>
        /// Whether to display the label in bold.
        /// </summary>
        public bool DisplayLabelInBold { get; set; }

        /// <summary>
        /// Whether to display the label in a medium font instead of the default small.
        /// </summary>
        public bool DisplayLabelInMedium { get; set; }

        /// <summary>
        /// When used in conjunction with display beside, instead of the label in the normal position, display is in top left.
        /// </summary>
        public bool Center { get; set; }

        /// <summary>
        /// The size of the label font.
        /// </summary>
        public float FontSize { get; set; }

        /// <summary>
        /// Whether to automatically coerce the input to upper case
        /// </summary>
        public bool DefaultToUpperCase { get; set; }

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
        /// Render this control with a small footer showing the label
        /// </summary>
        public bool SmartLayout { get; set; }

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
        /// Whether to supress the mandatory indicator (overrides application settings)
        /// </summary>
        public bool? SuppressMandatoryIndicator { get; set; }

        /// <summary>
        /// Whether to forcibly display the mandatory indicator on this control (overriden by the supress indicator setting if on)
        /// </summary>
        public bool ForceMandatoryIndicator { get; set; }

        /// <summary>
        /// Whether to auto resize the font so that it fits the display
        /// </summary>
        public bool AutoResizeText { get; set; }
    }
}
