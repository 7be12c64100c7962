/*
 * Describes an image control on a layout. It carries the possible sources for the image: a fixed
 * URL or file name, a property holding the URL, a property-bag entry, a named resource, a setting
 * name, the server API flag and conditional resources. It also holds sizing options such as
 * MaxHeight and UseNaturalSize. Nothing here chooses between these sources; the class only stores
 * them.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <inheritdoc />
    /// <summary>
    /// Represents an Image container to be used within a layout.
    /// </summary>
    public class LayoutImageDefinition : LayoutControlDefinition, IImageControl
    {
        public override LayoutControlType Type { get { return LayoutControlType.Image; } }
        public bool UseDefaultBaseUrl { get; set; }
        public string Url { get; set; }
        public string FileName { get; set; }
        public string UrlPropertyName { get; set; }
        public string PropertyBagPropertyName { get; set; }
        public int MaxHeight { get; set; }
        public bool UseNaturalSize { get; set; }
        public IPropertyGenerator FileNameGenerator { get; set; }
        public string ResourceName { get; set; }
        public bool UseStaticImage { get; set; }
        public string SettingName { get; set; }
        public IPropertyGenerator SettingNameGenerator { get; set; }
        public bool UseServerApi { get; set; }

        /// <summary>
        /// Gets the conditional resource names.
        /// </summary>
        public List<Tuple<ICondition, string>> ConditionalResources { get; set; }
    }
}
