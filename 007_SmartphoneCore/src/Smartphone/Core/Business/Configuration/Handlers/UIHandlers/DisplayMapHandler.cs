/*
 * Shows a single location on the device map. Handle first needs a mapping provider, and tells the
 * user and halts when none is registered. It then requests location permission and builds one
 * MapPointInfo from the configured property generators. The point's pin flag comes from the
 * ordered PinFlagConditions before the point is passed to the provider. If neither coordinate
 * generator is set, the map opens with no point; if the coordinates do not parse, nothing is shown
 * and the chain still continues.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DisplayMapHandler : DynamicFormActionHandler
    {
        public DisplayMapHandler()
        {
           // Starts empty so the Any check in Handle works when no conditions are configured.
           PinFlagConditions = new List<Tuple<ICondition, PinFlag>>();
        }

        public IPropertyGenerator LatitudePropertyGenerator { get; set; }

        public IPropertyGenerator LongitudePropertyGenerator { get; set; }

        public IPropertyGenerator NamePropertyGenerator { get; set; }

        public IPropertyGenerator DetailPropertyGenerator { get; set; }

        public IPropertyGenerator SubtitlePropertyGenerator { get; set; }

        public List<Tuple<ICondition, PinFlag>> PinFlagConditions { get; set; }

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

            // With both generators absent there is nothing to pin, so the map is shown with a null
            // destination. If only one is absent, the code still goes on to read both.
            if (LatitudePropertyGenerator == null && LongitudePropertyGenerator == null)
            {
                mappingProvider.ShowDestination(null, MapOptions);
                return new HandlerResult(HandlerResults.Continue);
            }

            string latitudeString = PropertyGeneratorHelpers.ValueAsString(LatitudePropertyGenerator, context, ContextSource);
            string longitudeString = PropertyGeneratorHelpers.ValueAsString(LongitudePropertyGenerator, context, ContextSource);

            // Flag starts as Normal and changes only if a pin flag condition matches.
            MapPointInfo point = new MapPointInfo() { Flag = PinFlag.Normal };

            if (NamePropertyGenerator != null)
                point.Name = PropertyGeneratorHelpers.ValueAsString(NamePropertyGenerator, context, ContextSource);
            if (DetailPropertyGenerator != null)
                point.Detail = PropertyGeneratorHelpers.ValueAsString(DetailPropertyGenerator, context, ContextSource);
            if (SubtitlePropertyGenerator != null)
                point.Subtitle = PropertyGeneratorHelpers.ValueAsString(SubtitlePropertyGenerator, context, ContextSource);


            if (PinFlagConditions.Any())
            {
                // Conditions are evaluated with a null source. Example: with the pairs (A, Red)
                // and (null, Green), Red wins when A is true and Green otherwise, so a null
                // condition placed last acts as a default.
                Tuple<ICondition, PinFlag> tuple = PinFlagConditions.FirstOrDefault(c => c.Item1 is null || context.Evaluate(c.Item1, null, null));
                if (tuple != null)
                    point.Flag = tuple.Item2;
            }

            // Coordinates are parsed with the invariant culture and NumberStyles.Any, so "51.5"
            // reads as 51.5 whatever the device locale. If either parse fails, no map is shown. A
            // null MapOptions is replaced by a default instance for this call.
            if (double.TryParse(latitudeString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double latitude) &&
                double.TryParse(longitudeString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double longitude))
            {
                point.Latitude = latitude;
                point.Longitude = longitude;
                mappingProvider.ShowDestination(point, MapOptions ?? new MapOptions());
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
