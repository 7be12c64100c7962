/*
 * Picks TrueValidator or FalseValidator by evaluating Condition in the default evaluation context,
 * and returns that validator's result. It fails outright when no view model property bag is
 * available, and it fails when the chosen branch has no validator.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class ConditionalValidator : IValidator
    {
        public ICondition Condition { get; set; }
        public IValidator TrueValidator { get; set; }
        public IValidator FalseValidator { get; set; }

        public bool Evaluate(object value)
        {
            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (viewModel?.PropertyBag == null)
            {
                return false;
            }

            var context = EvaluationContext.Default();
            if (!context.Evaluate(Condition))
            {
                return FalseValidator?.Evaluate(value) ?? false;
            }
            else
            {
                return TrueValidator?.Evaluate(value) ?? false;
            }
        }
    }
}
