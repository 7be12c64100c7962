// Stand-in for Android.Gms.Tasks (Xamarin.GooglePlayServices): a completed Play services task with its result and success listeners.
using Android.Runtime;

namespace Android.Gms.Tasks
{
    public partial interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    /// <summary>The stand-in services answer at once, so a task is complete when handed out.</summary>
    public partial class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result)
        {
            Result = result;
        }

        public virtual bool IsComplete => true;

        public virtual Java.Lang.Object Result { get; }

        public virtual Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            listener.OnSuccess(Result);
            return this;
        }
    }
}
