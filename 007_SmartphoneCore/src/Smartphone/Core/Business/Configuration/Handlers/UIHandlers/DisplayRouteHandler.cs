/*
 * Draws a route through points taken from a JSON array in the evaluation context. After the usual
 * mapping provider and location permission steps, the array named by CollectionName is sorted by
 * SortFields when any are set. Each element is then made the context's current item in turn, so
 * the selectors and pin flag conditions are evaluated against it. Elements whose latitude or
 * longitude does not parse are left out, and a route is requested only when at least one point
 * remains. A missing or non-array collection shows nothing.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DisplayRouteHandler : DynamicFormActionHandler
    {
        public DisplayRouteHandler()
        {
           // Both lists start empty so the Any checks in Handle pass when nothing is configured.
           PinFlagConditions = new List<Tuple<ICondition, PinFlag>>();
           SortFields = new List<DynamicListSort>();
        }

        public string CollectionName { get; set; }

        public IPropertyGenerator LatitudeSelector { get; set; }

        public IPropertyGenerator LongitudeSelector { get; set; }

        public IPropertyGenerator NameSelector { get; set; }

        public IPropertyGenerator SubtitleSelector { get; set; }

        public IPropertyGenerator DetailSelector { get; set; }

        public IPropertyGenerator PinTextSelector { get; set; }

        public List<DynamicListSort> SortFields { get; set; }

        /// <summary>
        /// Ordered condition and flag pairs. The first pair whose condition is null or holds for
        /// the current element sets that point's flag; otherwise the flag keeps MapPointInfo's
        /// default.
        /// </summary>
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

            JArray collection = context.GetProperty(CollectionName, ContextSource) as JArray;

            if (collection != null)
            {
                if (SortFields.Any())
                {
                    // Sorting happens before the loop, so the points reach the provider in sorted
                    // order. The sorted result replaces the local reference.
                    collection = collection.Sort(SortFields, context);
                }

                var points = new List<MapPointInfo>();

                foreach (JToken token in collection)
                {
                    // The using block disposes the scope returned by WithCurrentItem at the end of
                    // each element, so each element is evaluated within its own current-item
                    // scope.
                    using (context.WithCurrentItem(token))
                    {
                        MapPointInfo point = new MapPointInfo();

                        // Selectors read from ContextSource when one is configured, and otherwise
                        // from the current token, which is the element being processed.
                        string latitudeString = PropertyGeneratorHelpers.ValueAsString(LatitudeSelector, context, ContextSource ?? EvaluationContextSource.CurrentToken);
                        string longitudeString = PropertyGeneratorHelpers.ValueAsString(LongitudeSelector, context, ContextSource ?? EvaluationContextSource.CurrentToken);

                        if (NameSelector != null)
                            point.Name = PropertyGeneratorHelpers.ValueAsString(NameSelector, context, ContextSource ?? EvaluationContextSource.CurrentToken);

                        if (DetailSelector != null)
                            point.Detail = PropertyGeneratorHelpers.ValueAsString(DetailSelector, context, ContextSource ?? EvaluationContextSource.CurrentToken);

                        if (SubtitleSelector != null)
                            point.Subtitle = PropertyGeneratorHelpers.ValueAsString(SubtitleSelector, context, ContextSource ?? EvaluationContextSource.CurrentToken);

                        if (PinTextSelector != null)
                            point.PinText = PropertyGeneratorHelpers.ValueAsString(PinTextSelector, context, ContextSource ?? EvaluationContextSource.CurrentToken);

                        if (PinFlagConditions.Any())
                        {
                            // Unlike DisplayMapHandler, conditions are evaluated against the
                            // current token, so each point can get a different flag.
                            Tuple<ICondition, PinFlag> tuple = PinFlagConditions.FirstOrDefault(c => c.Item1 is null || context.Evaluate(c.Item1, null, EvaluationContextSource.CurrentToken));
                            if (tuple != null)
                                point.Flag = tuple.Item2;
                        }

                        // Parsing uses the current culture. An element with an unparseable
                        // coordinate is skipped, so five elements where one lacks a latitude give
                        // a four-point route.
                        if (double.TryParse(latitudeString, out double latitude) && double.TryParse(longitudeString, out double longitude))
                        {
                            point.Latitude = latitude;
                            point.Longitude = longitude;
                            points.Add(point);
                        }
                    }
                }

                if (points.Any())
                {
                    mappingProvider.ShowRoute(points, MapOptions ?? new MapOptions());
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
