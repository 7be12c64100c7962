/*
 * Reverse-geocodes the device's current GPS position with ReverseGeocodePosition and stores the
 * returned value under ResultProperty. The service, a position, a non-null result and a non-empty
 * ResultProperty are all required, and the handler always continues.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.GpsHandlers
{
    public class ReverseGeocodeCurrentPositionHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }
        
        public bool SetOnCurrentItem { get; set; }
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var gpsMgr = ServiceRegistry.RequestService<IGpsPositionService>();
            var svc = ServiceRegistry.RequestService<IReverseGeocodeService>();
            if (svc != null)
            {
                if (gpsMgr?.Position != null)
                {
                    var postCode = await svc.ReverseGeocodePosition(gpsMgr.Position.Latitude, gpsMgr.Position.Longitude);
                    if (postCode != null && !string.IsNullOrEmpty(ResultProperty))
                    {
                        // SetOnCurrentItem writes to the current token; otherwise the value goes
                        // to UpdateSource.
                        context.UpdateBag(SetOnCurrentItem ? EvaluationContextSource.CurrentToken : UpdateSource, 
                            ResultProperty, postCode);
                    }
                }
            }
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
