using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Updates a specific property in the PropertyBag.
    /// </summary>
    public class UpdatePropertyHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the name of the source property.
        /// </summary>
        /// <value>The name of the source property.</value>
        public string SourcePropertyName { get; set; }

        /// <summary>
        /// Gets or sets the name of the destination property.
        /// </summary>
        /// <value>The name of the destination property.</value>
        public string DestinationPropertyName { get; set; }

        /// <summary>
        /// Gets or sets whether to force update the property value, or not.
        /// </summary>
        public bool ForceUpdate { get; set; }

        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Without an explicit ContextSource the value is read from the parent property bag.
            var val = context.GetProperty(SourcePropertyName, ContextSource ?? EvaluationContextSource.ParentPropertyBag);
            // A missing source value writes null into the destination. ForceUpdate is passed
            // through as UpdateBag's last argument.
            context.UpdateBag(UpdateSource, DestinationPropertyName, val, false, ForceUpdate);
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
