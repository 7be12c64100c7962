/*
 * Exposes a fingerprint outcome as an awaitable task that completes with the first string or
 * exception supplied; later calls are ignored.
 */
using System;
using System.Threading.Tasks;

namespace Smartphone.App.Android.Business.Tasks
{
    public class FingerPrintTask
    {
        private readonly TaskCompletionSource<string> _completionSource;

        public FingerPrintTask()
        {
            _completionSource = new TaskCompletionSource<string>();
        }

        public Task<string> CompletionTask => _completionSource.Task;

        public void SetResult(string result)
        {
            _completionSource.TrySetResult(result);
        }

        public void SetException(Exception ex)
        {
            _completionSource.TrySetException(ex);
        }
    }
}
