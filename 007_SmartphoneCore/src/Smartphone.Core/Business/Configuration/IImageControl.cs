/*
 * Settings for an image control that can take its image from several sources: a URL (optionally on
 * the default base URL), a URL or property bag property name, a file name or a generator for it, a
 * named resource, a static image, a setting name or its generator, the server API, or resources
 * chosen by conditions. MaxHeight limits the height.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;
using System;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration
{
    public interface IImageControl
    {
        bool UseDefaultBaseUrl { get; set; }
        string Url { get; set; }
        string FileName { get; set; }
        string UrlPropertyName { get; set; }
        string PropertyBagPropertyName { get; set; }
        int MaxHeight { get; set; }
        IPropertyGenerator FileNameGenerator { get; set; }
        string ResourceName { get; set; }
        bool UseStaticImage { get; set; }
        string SettingName { get; set; }
        IPropertyGenerator SettingNameGenerator { get; set; }
        bool UseServerApi { get; set; }
        /// <summary>
        /// Each entry pairs a condition with a resource name.
        /// </summary>
        List<Tuple<ICondition, string>> ConditionalResources { get; set; }
    }
}
