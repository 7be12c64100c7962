/*
 * Contract for a task that an Activity starts, cancels or re-enables, that claims and handles
 * matching intents, and that reports whether it is long running.
 */
using Android.App;
using Android.Content;

namespace Smartphone.App.Android.Business.Tasks
{
    public interface IDispatchTask
    {
        void StartDispatch(Activity context);

        void CancelDispatch(Activity context, bool cancelTask);

        void EnableDispatch(Activity context);

        bool CanHandle(Intent intent);

        bool Handle(Intent intent, Activity a);

        bool IsLongRunning { get; }
    }
}
