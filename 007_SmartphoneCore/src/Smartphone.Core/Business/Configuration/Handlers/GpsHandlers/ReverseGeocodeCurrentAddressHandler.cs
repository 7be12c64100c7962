/*
 * Reverse-geocodes the device's current GPS position into address results and stores either the
 * first result or all of them, depending on FetchAllResults. Nothing is stored without a geocode
 * service, a position, a non-empty result or a ResultProperty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
	public class ReverseGeocodeCurrentAddressHandler : DynamicFormActionHandler
	{
		public string ResultProperty { get; set; }
		public bool FetchAllResults { get; set; }
		public bool SetOnCurrentItem { get; set; }

		public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			var gpsMgr = ServiceRegistry.RequestService<IGpsPositionService>();
			var svc = ServiceRegistry.RequestService<IReverseGeocodeService>();
			if (svc != null)
			{
				if (gpsMgr?.Position != null)
				{
					// FetchAllResults is passed to the service and also decides what is stored.
					var locations = await svc.ReverseGeocodeAddress(gpsMgr.Position.Latitude, gpsMgr.Position.Longitude, FetchAllResults);
					if (locations != null && locations.Any() && !string.IsNullOrEmpty(ResultProperty))
					{
						if (!FetchAllResults)
						{
							var address = locations.First();
							// SetOnCurrentItem sends the value to the current token instead of to
							// UpdateSource.
							context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : UpdateSource, 
								ResultProperty, address);
						}
						else
						{
							context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : UpdateSource, 
								ResultProperty, locations);
						}
					}
				}
			}
			return new HandlerResult(HandlerResults.Continue);
		}
	}
}
