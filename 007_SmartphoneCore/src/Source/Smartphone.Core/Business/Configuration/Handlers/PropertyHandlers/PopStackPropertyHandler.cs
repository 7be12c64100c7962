/*
 * Pops the top value off a Stack<object> stored in a context property and writes it to
 * ResultPropertyName through UpdateSource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class PopStackPropertyHandler : DynamicFormActionHandler
    {
        public string StackPropertyName { get; set; }
        public string ResultPropertyName { get; set; }
        
        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            // Only an actual Stack<object> matches; a missing property or a value of another type
            // skips the pop.
            var stack = context.GetProperty(StackPropertyName, ContextSource) as Stack<object>;
            if(stack != null)
            {
                // Stack.Pop throws InvalidOperationException when the stack is empty.
                var value = stack.Pop();
                context.UpdateBag(UpdateSource, ResultPropertyName, value);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
