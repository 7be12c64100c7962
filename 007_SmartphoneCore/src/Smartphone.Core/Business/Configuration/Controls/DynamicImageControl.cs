using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Holds several alternative image sources: Url, UrlPropertyName, FileName, FileNameGenerator,
    /// ResourceName, the property bag, and the setting name. This class only stores them and does
    /// not choose between them.
    /// </summary>
    public class DynamicImageControl : DynamicControl, IImageControl
    {
        public DynamicImageControl() : base()
        {
            ControlType = DynamicControlType.Image;
        }

        /// <summary>
        /// This allows images to be prefixed with the default base URL source defined in Settings.BaseCacheUrl
        /// </summary>
        public bool UseDefaultBaseUrl { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// this allows for an image to be retrieved by URL via a property value
        /// </summary>
        public string UrlPropertyName { get; set; }
       
        public string FileName { get; set; }

        /// <summary>
        /// By default assets are loaded from the embedded resources - this allows users to specify a whole directory as a source to look in
        /// </summary>
        public IPropertyGenerator FileNameGenerator { get; set; }
        public string ResourceName { get; set; }

        public string PropertyBagPropertyName { get; set; }

        /// <summary>
        /// Defaults to 0 when not configured.
        /// </summary>
        public int MaxHeight { get; set; }

        /// <summary>
        /// When true, the system will look for this image as a static image, and if not found fall back to the file based source. Has no effect when there is a property bag property name specified
        /// </summary>
        public bool UseStaticImage { get; set; }

        /// <summary>
        /// Whether this image supports a background zoom modal where it opens full screen and allows zooming till dismissed
        /// </summary>
        public bool SupportZoom { get; set; }

        /// <summary>
        /// Optional setting name to pass to the server api to dynamically change the image displayed
        /// </summary>
        public string SettingName { get; set; }

        /// <summary>
        /// Dynamic generator for setting name
        /// </summary>
        public IPropertyGenerator SettingNameGenerator { get; set; }

        /// <summary>
        /// When true it indicates that the image should be loaded using the configured server api endpoint (with the Settings.ApiBase prefix appended to the replaced URL)
        /// our dependents can decide what we should do with the setting name (i.e. if its prefixed by anything)
        /// </summary>
        public bool UseServerApi { get; set; }

        /// <summary>
        /// When evaluated in order, the first condition to be met will be the image selected
        /// </summary>
        public List<Tuple<ICondition, string>> ConditionalResources { get; set; }

        /// <summary>
        /// When set to true indicates this control should resolve to the device MAC address for the file name
        /// </summary>
        public bool CreateMacAddress { get; set; }
    }
}
