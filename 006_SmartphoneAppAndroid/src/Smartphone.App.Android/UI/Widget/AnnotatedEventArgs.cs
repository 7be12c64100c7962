using System;
using System.Collections.Generic;
using Smartphone.App.Android.Framework.ImageAnnotation;

namespace Smartphone.App.Android.UI.Widget
{
    /// <summary>
    /// The annotations made on an AnnotatedImageView when it is saved, and the size of the image they were made on
    /// </summary>
    public class AnnotatedEventArgs : EventArgs
    {
        public List<ImageAnnotation> ImageAnnotations { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }
    }
}
