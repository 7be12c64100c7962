/*
 * Pairs a condition with the handler a switch runs when that condition holds.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public class SwitchOption
    {
        public ICondition Condition { get; set; }

        public IDynamicFormActionHandler Handler { get; set; }
    }
}
