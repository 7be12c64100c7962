/*
 * Turns an address from the context into coordinates through the registered geocoding service and
 * writes the latitude and longitude into the context. Nothing happens when the service is missing,
 * the address is null, the geocode returns null or either target property name is empty. The
 * handler always continues.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class GeocodeAddressHandler : DynamicFormActionHandler
	{
		public bool RetrieveAddressFromCurrentItem { get; set; }
		public IPropertyGenerator AddressGenerator { get; set; }
		public string LatitudeProperty { get; set; }
		public string LongitudeProperty { get; set; }
		public bool SetOnCurrentItem { get; set; }
		
		public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			var svc = ServiceRegistry.RequestService<IReverseGeocodeService>();
			if (svc != null)
			{
				// RetrieveAddressFromCurrentItem decides whether the address generator reads from
				// the current item or from ContextSource.
				var source = context.GetSourceForItem(ContextSource, RetrieveAddressFromCurrentItem);
				var address = context.GetValue(AddressGenerator, null, source);
				if (address != null)
				{
					var geocode = await svc.GeocodeAddress(address.ToString());
					// Item1 of the result is stored as the latitude and Item2 as the longitude.
					if (geocode != null && !string.IsNullOrEmpty(LatitudeProperty) &&  !string.IsNullOrEmpty(LongitudeProperty))
					{
						// SetOnCurrentItem writes into the current token; otherwise the values go
						// to ContextSource, not to UpdateSource.
						if (SetOnCurrentItem)
						{
							context.UpdateBag(EvaluationContextSource.CurrentToken, LatitudeProperty, 
								geocode.Item1);
							context.UpdateBag(EvaluationContextSource.CurrentToken, LongitudeProperty, 
								geocode.Item2);
						}
						else
						{
							context.UpdateBag(ContextSource, LatitudeProperty, geocode.Item1);
							context.UpdateBag(ContextSource, LongitudeProperty, geocode.Item2);
						}
					}
				}
			}
			return new HandlerResult(HandlerResults.Continue);
		}
	}
}
