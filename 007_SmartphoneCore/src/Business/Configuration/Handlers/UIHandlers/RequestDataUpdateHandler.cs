using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class RequestDataUpdateHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Unlike the focus handlers, a missing process is not treated as an error: the request
            // is skipped and the chain continues.
            if (context.CurrentProcess is IProcess process)
            {
                process.RequestDataUpdate(PropertyName);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
