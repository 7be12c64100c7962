/*
 * Reports whether a CoPilot provider is registered. The context and value play no part.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class SupportsCoPilotCondition : ConditionBase
    {
        public override bool Evaluate(EvaluationContext context, object value)
        {
            var copilotProvider = ServiceRegistry.RequestService<ICoPilotProvider>();
            if (copilotProvider == null) return false;
            return true;
        }
    }
}
