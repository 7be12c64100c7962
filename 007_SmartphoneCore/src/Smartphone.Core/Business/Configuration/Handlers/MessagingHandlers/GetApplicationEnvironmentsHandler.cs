/*
 * Writes the names of the configured environments into the context's property bag under
 * ResultProperty, for use by a dynamic form. If no IConfigurationManager is registered, nothing is
 * written. The handler returns Continue in either case.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class GetApplicationEnvironmentsHandler : DynamicFormActionHandler
    {
        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            var config = ServiceRegistry.RequestService<IConfigurationManager>();
            if (config != null)
            {
                // Names that begin with "[[" are left out; for example "Live" and "[[Test]]" give
                // ["Live"].
                var environments = config.Environments.Where(e => !e.EnvironmentName.StartsWith("[[")).Select(e => e.EnvironmentName).ToList();
                context.UpdateBag(UpdateSource, ResultProperty, environments);
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
