/*
 * Starts or stops the registered alarm manager according to WakeUp, then lets processing continue.
 * When no alarm manager service is registered the handler does nothing and still returns Continue.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class AlarmManagerHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// True makes the handler call Start on the alarm manager; false makes it call Stop.
        /// </summary>
        public bool WakeUp { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            IAlarmManagerProvider alarm = ServiceRegistry.RequestService<IAlarmManagerProvider>();
            if (alarm != null)
            {
                if(WakeUp)
                {
                    alarm.Start(false);
                }
                else
                {
                    alarm.Stop();
                }
            }
            // The result is Continue on every path, so this action never halts the chain.
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
