/*
 * Copies the user credential stored under the key DCE_UserName from the server API into the
 * context bag under ResultProperty. Nothing is written when no IServerApi is registered, and the
 * handler reports success either way.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class RetrieveLoggedOnUserHandler : SharedActionHandler
    {
        public string ResultProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var sa = ServiceRegistry.RequestService<IServerApi>();
            if (sa != null)
                context.UpdateBag(UpdateSource, ResultProperty, sa.GetUserCredential("DCE_UserName"));

            return Task.FromResult(true);
        }
    }
}
