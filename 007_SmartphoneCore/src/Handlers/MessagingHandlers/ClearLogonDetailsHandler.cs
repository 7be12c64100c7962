using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.DAL;
using Smartphone.Core.SAL;
using PoisonIvy.Client;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Clears stored logon details. When no server API is registered it does nothing and still
    /// reports success.
    /// </summary>
    public class ClearLogonDetailsHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var sapi = ServiceRegistry.RequestService<IServerApi>();
            sapi?.ClearLogonDetails();

            return Task.FromResult(true);
        }
    }
}
