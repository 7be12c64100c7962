namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicControlMessage
    {
        /// <summary>
        /// Json.NET uses this parameterless constructor when loading.
        /// </summary>
        public DynamicControlMessage()
        {
        }

        /// <summary>
        /// This constructor leaves LCID null.
        /// </summary>
        public DynamicControlMessage(string caption, string message)
        {
            Caption = caption;
            Message = message;
        }

        public string LCID { get; set; }
        public string Caption { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Defines a icon/font to use as a vector image
    /// </summary>
    public class VectorTitle
    {
        /// <summary>
        /// The icon to retrieve from the embedded resource collection
        /// </summary>
        public string VectorIcon { get; set; }

        /// <summary>
        /// The hex colour for the icon
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// The font to use for this icon
        /// </summary>
        public VectorFontStyle Font { get; set; }
    }
}
