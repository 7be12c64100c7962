/*
 * Reverse-geocodes a latitude and longitude read from context properties and stores the service's
 * result under ResultProperty. RetrieveValuesFromCurrentItem chooses whether the coordinates come
 * from the current item. SetOnCurrentItem chooses whether the result goes to the current token or
 * to UpdateSource.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class ReverseGeocodePositionHandler : DynamicFormActionHandler
	{
		public string ResultProperty { get; set; }
		
		public bool SetOnCurrentItem { get; set; }
		public bool RetrieveValuesFromCurrentItem { get; set; }
		public string LatitudeProperty { get; set; }
		public string LongitudeProperty { get; set; }

		public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			var svc = ServiceRegistry.RequestService<IReverseGeocodeService>();
			if (svc != null)
			{
				var source = context.GetSourceForItem(ContextSource, RetrieveValuesFromCurrentItem);
				var valLat = context.GetProperty(LatitudeProperty, source);
				var valLong = context.GetProperty(LongitudeProperty, source);
				double lat, lon;
				// Both values must be non-null and parse as doubles through ToString in the
				// current culture; otherwise no request is made and nothing is stored.
				if (valLat != null && valLong != null && double.TryParse(valLat.ToString(), out lat) 
				                   && double.TryParse(valLong.ToString(), out lon))
				{
					var postCode = await svc.ReverseGeocodePosition(lat, lon);
					// A null result or an empty ResultProperty leaves the context unchanged.
					if (postCode != null && !string.IsNullOrEmpty(ResultProperty))
					{
						context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : UpdateSource, 
							ResultProperty, postCode);
					}
				}
			}
			return new HandlerResult(HandlerResults.Continue);
		}
	}
}
