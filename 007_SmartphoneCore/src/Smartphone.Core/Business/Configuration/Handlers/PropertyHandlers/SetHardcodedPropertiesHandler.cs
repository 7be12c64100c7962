using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Handler which sets a list of properties in the active property bag.
    /// </summary>
    public class SetHardcodedPropertiesHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the list of properties to be set.
        /// </summary>
        /// <value>The properties.</value>
        public List<Tuple<string, string>> Properties { get; set; }

        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // Entries are applied in list order, so a later duplicate name wins. Values are always
            // written as strings. A null Properties list throws.
            foreach(var t in Properties)
                context.UpdateBag(UpdateSource, t.Item1, t.Item2, false, false);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
