using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using JsonConvertExtensions = Smartphone.Core.Framework.JsonConvertExtensions;
using Handlers = Smartphone.Core.Business.Configuration.Handlers;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Handler which looks at a property value and sets another.
    /// </summary>
    public class SetConditionalPropertyHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the hardcoded condition. 
        /// </summary>
        /// <value>The condition.</value>
        public ICondition Condition { get; set; }

        /// <summary>
        /// Gets or sets the name of the property to be updated.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the value to be set if true.
        /// </summary>
        /// <value>The true value.</value>
        public string TrueValue { get; set; }

        /// <summary>
        /// Gets or sets the value to be set if false.
        /// </summary>
        /// <value>The false value.</value>
        public string FalseValue { get; set; }

        /// <summary>
        /// When set, a generator takes precedence over the matching fixed TrueValue or FalseValue.
        /// </summary>
        public Handlers.MessagingHandlers.Helpers.IPropertyGenerator TrueGenerator { get; set; }
        public Handlers.MessagingHandlers.Helpers.IPropertyGenerator FalseGenerator { get; set; }

        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // The condition is evaluated against ContextSource but the result is written to
            // UpdateSource, and the two can differ.
            if (context.Evaluate(Condition, source: ContextSource))
            {
                // A generator that returns null writes null; TrueValue is not used as a fallback.
                context.UpdateBag(UpdateSource, PropertyName, TrueGenerator != null? context.GetValue(TrueGenerator): TrueValue, false, false);
            }
            else
            {
                context.UpdateBag(UpdateSource, PropertyName, FalseGenerator != null? context.GetValue(FalseGenerator): FalseValue, false, false);
            }
            // One branch always runs, so the property is overwritten on every call.
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
