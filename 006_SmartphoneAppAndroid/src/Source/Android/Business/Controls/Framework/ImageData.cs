/*
 * Pairs an image control's configuration with the disposable image view that shows it, as plain
 * settable properties.
 */
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class ImageData
    {
        public IImageControl Config
        {
            get;
            set;
        }

        public DisposableImageView Control
        {
            get;
            set;
        }
    }
}
