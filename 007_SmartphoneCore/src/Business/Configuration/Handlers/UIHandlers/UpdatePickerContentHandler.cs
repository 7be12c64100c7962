using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class UpdatePickerContentHandler : DynamicFormActionHandler
    {
        public string ControlName { get; set; }
        public string PropertyName { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // As in the focus and form handlers, a missing process halts the chain instead of
            // letting it continue.
            if (!(context.CurrentProcess is IProcess process))
            {
                return Task.FromResult(new HandlerResult(HandlerResults.Halt));
            }

            process.PickerContentChange(ControlName, PropertyName);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
