/*
 * Lets code await a Volume produced elsewhere, such as by an activity result: one side calls
 * SetResult and the other awaits CompletionTask.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using Android.Content.PM;
using Android.OS;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Tasks;

public class ArIntentTask
{
    private TaskCompletionSource<Volume> _recordTaskCompletionSource;

    public ArIntentTask()
    {
        _recordTaskCompletionSource = new TaskCompletionSource<Volume>();
    }

    /// <summary>
    /// This can only be called once per instance, because TaskCompletionSource.SetResult throws
    /// InvalidOperationException if the task has already completed.
    /// </summary>
    public void SetResult(Volume result)
    {
        _recordTaskCompletionSource.SetResult(result);
    }

    public Task<Volume> CompletionTask => _recordTaskCompletionSource.Task;
}
