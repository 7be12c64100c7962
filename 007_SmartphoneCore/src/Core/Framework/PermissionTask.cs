/*
 * Wraps a fresh TaskCompletionSource<bool> with two flags: ShowErrorMessage starts true and
 * DoNotAskAgain starts false.
 */
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public class PermissionTask
    {
        public PermissionTask()
        {
            TaskSource = new TaskCompletionSource<bool>();
            ShowErrorMessage = true;
        }

        public TaskCompletionSource<bool> TaskSource { get; set; }

        public bool ShowErrorMessage { get; set; }

        public bool DoNotAskAgain { get; set; }
    }
}
