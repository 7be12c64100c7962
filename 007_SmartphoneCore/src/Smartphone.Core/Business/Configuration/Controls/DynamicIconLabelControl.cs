namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicIconLabelControl : DynamicLabelControl
    {
        /// <summary>
        /// The base constructor has already set the Label type and the adjusted font size, so only
        /// ControlType is replaced here. IsEditable stays false through DynamicLabelControl's
        /// override, even though the base switch does not list IconLabel.
        /// </summary>
        public DynamicIconLabelControl() : base()
        {
            ControlType = DynamicControlType.IconLabel;
        }

        public string ImageName { get; set; }

        public bool UseLightFont { get; set; }

        /// <summary>
        /// This indicates whether the image name should be searched for using the backing file directory rather than short circuiting to the embedded resources source
        /// </summary>
        public bool SourceImageFromIsolatedStorage { get; set; }

        /// <summary>
        /// when true it indicates that this image is made up of icon fonts on each platform (not analogous with SVG as that is a single image format that can be used)
        /// </summary>
        public bool VectorImage { get; set; }

        /// <summary>
        /// This is the actual icon name to load from the resource collection (not to be confused with the image Name property which allows for icon+text pairing)
        /// </summary>
        public string VectorText { get; set; }

        /// <summary>
        /// Indicates which Font this vector belongs to. Note not all platforms will support all of these - requests to use unsupported fonts will default to Thin unless specific about the type of Vector (i.e. if its coloured or not)
        /// </summary>
        public VectorFontStyle? VectorStyle { get; set; }
    }
}
