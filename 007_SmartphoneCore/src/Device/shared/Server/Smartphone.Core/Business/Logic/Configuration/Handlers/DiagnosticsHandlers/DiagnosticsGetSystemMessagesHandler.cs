/*
 * Puts every stored system message, unfiltered, into the evaluation context under ResultProperty.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DiagnosticsGetSystemMessagesHandler : SharedActionHandler
    {
        public string ResultProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var cd = ServiceRegistry.RequestService<IConfigurationDatabase>();

            // Passes GetSystemMessages straight through, whereas the current-app variant wraps a
            // filtered copy in a new JArray.
            context.UpdateBag(UpdateSource, ResultProperty, cd.GetSystemMessages());

            return Task.FromResult(true);
        }
    }
}
