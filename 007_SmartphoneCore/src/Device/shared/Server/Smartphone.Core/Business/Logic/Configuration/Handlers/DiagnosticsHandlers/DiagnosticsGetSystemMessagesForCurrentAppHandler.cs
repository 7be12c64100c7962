/*
 * Loads stored system messages, keeps those belonging to the running application, and places them
 * in a JArray under ResultProperty.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DiagnosticsGetSystemMessagesForCurrentAppHandler : SharedActionHandler
    {
        public string ResultProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var cd = ServiceRegistry.RequestService<IConfigurationDatabase>();
            
            var cm = ServiceRegistry.RequestService<IConfigurationManager>();
            // Keeps a message only if its AppId string equals the current application's Name, so
            // messages saved with the empty-string fallback for AppId match only when that name is
            // also empty.
            var systemMessages = new JArray(cd.GetSystemMessages().Where(sm => sm.Value<string>("AppId") == cm.CurrentApplication.Name));

            context.UpdateBag(UpdateSource, ResultProperty, systemMessages);

            return Task.FromResult(true);
        }
    }
}
