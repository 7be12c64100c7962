using Newtonsoft.Json;

namespace Smartphone.Core.Business.DynamicForms
{
    /// <summary>
    /// No orientation is stored here, so Dimension1 and Dimension2 mean no fixed width or height.
    /// </summary>
    public class PhotoSettings
    {
        /// <summary>
        /// The Dimension 1 size, will be resized to best fit the dimensions, and may change depending on the image is taken from portrait or landscape orientation
        /// </summary>
        public int Dimension1 { get; set; }

        /// <summary>
        /// The Dimension 2 size, will be resized to best fit the dimensions, and may change depending on the image is taken from portrait or landscape orientation
        /// </summary>
        public int Dimension2 { get; set; }
    }
}
