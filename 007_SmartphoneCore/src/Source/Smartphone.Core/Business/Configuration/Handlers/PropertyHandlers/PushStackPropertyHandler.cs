/*
 * Pushes a context property's value onto a Stack<object> held in another property, creating the
 * stack when it is absent. The stack is then written back through UpdateSource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class PushStackPropertyHandler : DynamicFormActionHandler
    {
        public string StackPropertyName { get; set; }
        public string SourcePropertyName { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            var value = context.GetProperty(SourcePropertyName, ContextSource);
            var stack = context.GetProperty(StackPropertyName, ContextSource) as Stack<object>;
            if(stack == null)
            {
                // A missing or non-stack value is replaced by a new stack, and the old value is
                // discarded.
                stack = new Stack<object>();
            }
            // Null values are pushed too, so a later pop can return null.
            stack.Push(value);
            context.UpdateBag(UpdateSource, StackPropertyName, stack);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
