// Stand-in for the Android application components: Activity, Application, Service, Dialog (Mono.Android); members the app and the bindings call only.
using System;
using Android.Runtime;

namespace Android.App
{
    public partial class Activity : Android.Views.ContextThemeWrapper
    {
        public Activity()
        {
        }

        public Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Application : Android.Content.ContextWrapper
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract partial class Service : Android.Content.ContextWrapper
    {
        protected Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract partial class IntentService : Service
    {
        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected IntentService(string name)
        {
        }
    }

    public partial class Dialog : Java.Lang.Object
    {
        public Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog(Android.Content.Context context)
        {
        }
    }

    public partial class AlertDialog : Dialog
    {
        public AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AlertDialog(Android.Content.Context context) : base(context)
        {
        }
    }
}
