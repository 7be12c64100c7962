/*
 * Starts navigation to a latitude and longitude read from the context, through the registered
 * navigation provider. When no provider is registered, or the provider reports anything but
 * success, the failure result is written into NavigateResultProperty, the failure handlers run,
 * and the handler returns false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class HandheldNavigationHandler : SharedActionHandler
    {
        public string LatitudeName { get; set; }

        public string LongitudeName { get; set; }

        public int TimeoutMS { get; set; }

        public string NavigateResultProperty { get; set; }

        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var copilotProvider = ServiceRegistry.RequestService<ICoPilotProvider>();
            if (copilotProvider == null)
            {
                await CallFailureHandlers(CoPilotNavigationResponse.NavigationResult.CoPilotNotSetup, context);
                return false;
            }

            // GetNavigationRequest returns null when a coordinate property name is unset or a
            // value does not parse as a number.
            var req = GetNavigationRequest(context);
            var resp = await copilotProvider.NavigateTo(req);
            if (resp.Result != CoPilotNavigationResponse.NavigationResult.Success)
            {
                await CallFailureHandlers(resp.Result, context);
                return false;
            }

            return true;
        }

        private CoPilotNavigationRequest GetNavigationRequest(EvaluationContext context)
        {
            var navRequest = new CoPilotNavigationRequest();
            navRequest.TimeoutMS = TimeoutMS;

            if (LatitudeName == null || LongitudeName == null)
                return null;

            var latitude = context.GetProperty(LatitudeName, ContextSource, false)?.ToString();
            var longitude = context.GetProperty(LongitudeName, ContextSource, false)?.ToString();
            // double.TryParse uses the current culture, so "51.5" parses where '.' is the decimal
            // separator; a null string fails the parse.
            if (!double.TryParse(latitude, out double lat) || !double.TryParse(longitude, out double lon))
                return null;

            var destination = new CoPilotAddress() { Latitude = lat, Longitude = lon };
            return new CoPilotNavigationRequest { TimeoutMS = TimeoutMS, Address = destination };
        }

        private async Task CallFailureHandlers(CoPilotNavigationResponse.NavigationResult failureResult, EvaluationContext context)
        {
            // The result is stored before any failure handler runs, so those handlers can read why
            // navigation failed.
            context.UpdateBag(UpdateSource, NavigateResultProperty, failureResult);

            if (FailureHandlers != null)
            {
                foreach (var handler in FailureHandlers)
                {
                    handler.SetProfilerRun(ProfilerRun);
                    // Each failure handler gets a new Custom action and shares this handler's
                    // profiler run; the first result other than Continue stops the rest.
                    var res = await handler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
                    if (res.Result != HandlerResults.Continue)
                        break;
                }
            }
        }
    }
}
