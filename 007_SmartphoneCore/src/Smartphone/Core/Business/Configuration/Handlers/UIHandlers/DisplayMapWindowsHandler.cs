/*
 * Shows a set of rectangular map areas, each given by north-east and south-west corners read from
 * the items of a JSON array in the evaluation context. As in the other map handlers, a missing
 * mapping provider produces a message and Halt, and location permission is requested first. Each
 * array item becomes a MapWindowInfo through the configured property names. Items with a missing
 * or unparseable corner are skipped, and the provider is called only if at least one window
 * remains.
 */
using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DisplayMapWindowsHandler : DynamicFormActionHandler
    {
        public string WindowSourceProperty { get; set; }

        public string NorthEastLatitudeProperty { get; set; }

        public string NorthEastLongitudeProperty { get; set; }

        public string SouthWestLatitudeProperty { get; set; }

        public string SouthWestLongitudeProperty { get; set; }
        
        public string PinTextProperty { get; set; }

        public MapOptions MapOptions { get; set; }

        public bool DisableBackButton { get; set; }

        public async override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var mappingProvider = ServiceRegistry.RequestService<IMappingProvider>();
            if (mappingProvider == null)
            {
                INotificationService notification = ServiceRegistry.RequireService<INotificationService>();
                SetProfilerState(false);
                await notification.ShowMessage(LocaleHelper.GetMessage(SystemMessages.NoMappingProviderMessages), NotificationType.Ok, (VectorTitle)null, DisableBackButton);
                SetProfilerState(true);

                return new HandlerResult(HandlerResults.Halt);
            }

            IPermissionProvider permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
            if (permissionProvider != null)
            {
                await permissionProvider.AssertPermission(PermissionCode.Location);
                // ignore result
            }

            // Anything that is not a JArray, including a missing property, gives null here, and
            // the map opens with no destination.
            JArray windows = context.GetProperty(WindowSourceProperty, ContextSource) as JArray;
            if (windows == null)
            {
                mappingProvider.ShowDestination(null, MapOptions);
                return new HandlerResult(HandlerResults.Continue);
            }

            var list = new List<MapWindowInfo>();

            foreach (JToken window in windows)
            {
                var win = new MapWindowInfo();

                var neLat = window[NorthEastLatitudeProperty];
                var neLong = window[NorthEastLongitudeProperty];
                var swLat = window[SouthWestLatitudeProperty];
                var swLong = window[SouthWestLongitudeProperty];
                var pinText = window[PinTextProperty];

                // The null checks come first, so ToString is never called on a missing key.
                // double.TryParse is called without a culture argument, so the current culture's
                // number format applies. One bad corner drops the whole window.
                if (neLat is null || 
                    neLong is null || 
                    swLat is null ||
                    swLong is null ||
                    !double.TryParse(neLat.ToString(), out var neLatitude) ||
                    !double.TryParse(neLong.ToString(), out var neLongitude) ||
                    !double.TryParse(swLat.ToString(), out var swLatitude) ||
                    !double.TryParse(swLong.ToString(), out var swLongitude))
                    continue;

                win.NorthEastLatitude = neLatitude;
                win.NorthEastLongitude = neLongitude;
                win.SouthWestLatitude = swLatitude;
                win.SouthWestLongitude = swLongitude;
                // A missing pin text becomes an empty string rather than null.
                win.PinText = pinText?.ToString() ?? string.Empty;

                list.Add(win);
            }

            // An array with no usable windows shows nothing, not even an empty map, yet still
            // returns Continue.
            if(list.Any())
            {
                mappingProvider.ShowWindows(list, MapOptions ?? new MapOptions());
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
