namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicAnnotatedImageControl : DynamicControl
    {
        public DynamicAnnotatedImageControl()
        {
            // Sets the control type in the constructor so every instance reports AnnotatedImage
            // without configuration having to supply it.
            ControlType = DynamicControlType.AnnotatedImage;
        }
        
        /// <summary>
        /// Indicates which annotation types are supported.
        /// </summary>
        public AnnotationType SupportedAnnotations { get; set; }

        /// <summary>
        /// The color of the lines used for annotation. Only used when paths are supported
        /// </summary>
        public string AnnotationColor { get; set; }

        /// <summary>
        /// The image displayed at the bottom of the annotation scene.
        /// </summary>
        public DynamicImageControl ImageSource { get; set; }
   
    }
}
