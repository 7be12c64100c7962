/*
 * Reads latitude and longitude properties from the context, reverse-geocodes them through
 * IReverseGeocodeService, and stores the first address or all addresses under ResultProperty. A
 * missing service, missing or unparsable coordinates, an empty result, or no ResultProperty all
 * leave the context untouched. The handler always returns Continue.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class ReverseGeocodeToAddressHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }

        /// <summary>
        /// Controls both the request to the service and whether one address or the whole list is
        /// stored.
        /// </summary>
        public bool FetchAllResults { get; set; }

        /// <summary>
        /// Writes the result onto the current token instead of the handler's UpdateSource.
        /// </summary>
        public bool SetOnCurrentItem { get; set; }

        /// <summary>
        /// Chooses whether the coordinates are read from the current item or from ContextSource.
        /// </summary>
        public bool RetrieveValuesFromCurrentItem { get; set; }

        public string LatitudeProperty { get; set; }

        public string LongitudeProperty { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var reverseGeocoderService = ServiceRegistry.RequestService<IReverseGeocodeService>();
            if (null != reverseGeocoderService)
            {
                var contextSource = context.GetSourceForItem(ContextSource, RetrieveValuesFromCurrentItem);
                var latitude = context.GetProperty(LatitudeProperty, contextSource, false);
                var longitude = context.GetProperty(LongitudeProperty, contextSource, false);
                // Values are parsed through their string form, so a number or numeric text such as
                // "51.5" works, while anything unparsable skips the lookup.
                if (null != latitude && null != longitude && double.TryParse(latitude.ToString(), out var lat) && double.TryParse(longitude.ToString(), out var lon))
                {
                    var result = await reverseGeocoderService.ReverseGeocodeAddress(lat, lon, FetchAllResults);
                    // An empty ResultProperty is checked only after the lookup, so the service
                    // call still happens without anywhere to store the result.
                    if (null != result && result.Any() && !string.IsNullOrEmpty(ResultProperty))
                    {
                        if (!FetchAllResults)
                        {
                            // Stores only the first entry, so the service's ordering decides which
                            // address wins.
                            var address = result.First();
                            context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : UpdateSource, ResultProperty, address);
                        }
                        else
                        {
                            context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : UpdateSource, ResultProperty, result);
                        }
                    }
                }
            }

            // Geocoding problems never stop the action chain.
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
