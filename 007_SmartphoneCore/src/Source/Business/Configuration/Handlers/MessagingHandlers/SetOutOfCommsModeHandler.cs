/*
 * Two shared handlers switch the server API into and out of out-of-comms mode. The set handler
 * reads a user name and a location from the context and passes them on as strings. The clear
 * handler takes no input. Both do nothing when no IServerApi is registered, and both report
 * success.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class SetOutOfCommsModeHandler : SharedActionHandler
    {
        public string UserNameProperty { get; set; }
        public string LocationProperty { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var sa = ServiceRegistry.RequestService<IServerApi>();
            if (sa != null)
            {
                var user = context.GetProperty(UserNameProperty, ContextSource);
                var location = context.GetProperty(LocationProperty, ContextSource);
                // A property missing from the context is passed as null, not converted to text.
                sa.SetOutOfCommsMode(user == null ? null : user.ToString(), location == null ? null : location.ToString());
            }

            return Task.FromResult(true);
        }
    }

    public class ClearOutOfCommsModeHandler : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // The null-conditional call turns a missing IServerApi into a no-op.
            ServiceRegistry.RequestService<IServerApi>()?.ClearOutOfCommsMode();
            return Task.FromResult(true);
        }
    }
}
