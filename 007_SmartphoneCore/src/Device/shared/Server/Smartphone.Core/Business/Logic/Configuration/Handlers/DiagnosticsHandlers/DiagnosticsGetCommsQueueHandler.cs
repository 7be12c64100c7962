/*
 * Copies every item in the comms queue into a JSON array and stores it in the evaluation context
 * under ResultProperty, so a form can display the queue.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DiagnosticsGetCommsQueueHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var queueManager = ServiceRegistry.RequestService<CommsQueueManager>();
            if (null == queueManager)
            {
                // Without a queue manager the property is set to null rather than left with an
                // older value, and the chain still continues.
                context.UpdateBag(UpdateSource, ResultProperty, null);
                return Task.FromResult(new HandlerResult(HandlerResults.Continue));
            }

            // Each item is serialised with JObject.FromObject, so the array is a snapshot, and
            // edits to it do not reach the queue.
            var jArray = new JArray(queueManager.GetItems().Select(JObject.FromObject));
            context.UpdateBag(UpdateSource, ResultProperty, jArray);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
