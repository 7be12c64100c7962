/*
 * Retries the server's cached logon at a growing interval, and PerformSync always reports success.
 * The first run skips the logon. Each UpdatePollingPeriod call clears _initial and adds 60
 * seconds, so a brokenRetry of 30 gives waits of 90, then 150, then 210 seconds, and each later
 * run calls CachedLogon. Without brokenRetry the waits start at 60.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration
{
    public class ReconnectionTask : ScheduledTask
    {
        private bool _initial;
        private int reconnectionSeconds;

        public ReconnectionTask(int? brokenRetry = null)
        {
            if (brokenRetry.HasValue)
                reconnectionSeconds = brokenRetry.Value;
            _initial = true;
        }

        public override void UpdatePollingPeriod()
        {
            _initial = false;
            reconnectionSeconds += 60;
            PollingPeriod = new TimeSpan(0, 0, reconnectionSeconds);
        }

        public override Task<bool> PerformSync()
        {
            if (!_initial)
            {
                ServiceRegistry.RequestService<IServerApi>().CachedLogon();
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// These setters ignore assignment, so the three requirement flags stay fixed whatever a
        /// caller sets.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get { return false; }
            set { }
        }

        public override bool RequiresInApplication
        {
            get { return true; }
            set { }
        }

        public override bool RequiresInAppAndAuth
        {
            get { return false; }
            set { }
        }
    }
}
