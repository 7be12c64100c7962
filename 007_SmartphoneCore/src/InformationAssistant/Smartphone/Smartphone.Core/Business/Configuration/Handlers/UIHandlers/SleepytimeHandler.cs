using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// Action handler that can sleep before the next action is then executed.
    /// </summary>
    public class SleepytimeHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the snooze seconds.
        /// </summary>
        public int SnoozeSeconds { get; set; }

        /// <summary>
        /// Handles snoozing in the current context
        /// </summary>
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Seconds are converted to milliseconds, so 5 becomes 5000. Zero returns at once. A
            // negative value makes Task.Delay throw, and values above 2,147,483 overflow the
            // multiplication.
            int timeToWait = SnoozeSeconds * 1000;              // ms instead of s
            await Task.Delay(timeToWait);
            return true;
        }
    }
}
