using System;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class TakeScreenshotHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }
        public PhotoSettings PhotoSettings { get; set; }

        public override async Task<HandlerResult> Handle(
            DynamicFormAction action, EvaluationContext context)
        {
            var navigator = ServiceRegistry.RequestService<IFormNavigator>();
            if (navigator != null)
            {
                var bytes = await navigator.TakeScreenshot(PhotoSettings);
                // A null or empty capture leaves ResultProperty unchanged rather than writing an
                // empty string. For example, the three bytes 0x01 0x02 0x03 become "AQID".
                if ((bytes != null) && (bytes.Count() > 0))
                {
                    context.UpdateBag(UpdateSource, ResultProperty, Convert.ToBase64String(bytes), false, false);
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
