/*
 * Removes two configured entries, the result property and the parent response property, from the
 * parent property bag and always reports success.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.SurveyHandlers
{

    public class ClearSurveyHandler : ProcessActionHandler
    {
        public string ResultProperty { get; set; }
        public string ParentResponseProperty { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            // Both removals target the parent property bag rather than the handler's own context
            // source, and their order does not matter.
            context.RemoveProperty(EvaluationContextSource.ParentPropertyBag, ResultProperty);
            context.RemoveProperty(EvaluationContextSource.ParentPropertyBag, ParentResponseProperty);

            return Task.FromResult(true);
        }
    }
}
