/*
 * Removes each listed property from the context, using process property values unless
 * ContextSource is set, and always reports success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;


namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    public class ResetPropertiesHandler : ProcessActionHandler
    {
        public ResetPropertiesHandler()
        {
            // Starts empty, so an unconfigured handler removes nothing and simply returns true.
            Properties = new List<string>();
        }

        public List<string> Properties { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            foreach (var p in Properties)
            {
                context.RemoveProperty(ContextSource ?? EvaluationContextSource.ProcessPropertyValues, p);
            }
            return Task.FromResult(true);
        }
    }
}
