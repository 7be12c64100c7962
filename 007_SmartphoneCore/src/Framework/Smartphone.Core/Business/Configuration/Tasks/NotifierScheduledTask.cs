/*
 * A scheduled task whose sync work does nothing and always reports success. It never needs
 * authentication or the application to be open, and its requirement setters ignore any assigned
 * value.
 */
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Tasks
{
    public class NotifierScheduledTask : ScheduledTask
    {
        public override bool RequiresAuthentication { get { return false; } set { } }

        public override bool RequiresInApplication { get { return false; } set { } }

        public override bool RequiresInAppAndAuth { get { return false; } set { } }

        public override Task<bool> PerformSync()
        {
            return Task.FromResult(true);
        }
    }
}
