/*
 * Lets a card scan result be awaited: CompletionTask completes with the first JObject passed to
 * SetResult, and later calls are ignored.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Newtonsoft.Json.Linq;

namespace Smartphone.App.Android.Business.Tasks
{
    public class CardScanTask
    {
        private readonly TaskCompletionSource<JObject> _recordTaskCompletionSource;

        public CardScanTask()
        {
            this._recordTaskCompletionSource = new TaskCompletionSource<JObject>();
        }

        public Task<JObject> CompletionTask => _recordTaskCompletionSource.Task;

        public void SetResult(JObject result)
        {
            _recordTaskCompletionSource.TrySetResult(result);
        }
    }
}
