/*
 * Asks the server API to refresh its token and awaits the refresh; if no IServerApi is registered,
 * it does nothing. It reports success either way, so a failure shows up only as an exception.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class RefreshTokenHandler : SharedActionHandler
    {
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var ds = ServiceRegistry.RequestService<IServerApi>();
            if (ds != null)
                await ds.RefreshToken();
            return true;
        }
    }
}
