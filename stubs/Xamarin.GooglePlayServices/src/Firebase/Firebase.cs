// Stand-in for Firebase.Iid and Firebase.Messaging (Xamarin.GooglePlayServices): the app instance's push token and the services that receive token refreshes and push messages from the host runner.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Firebase.Iid
{
    public partial class FirebaseInstanceId : Java.Lang.Object
    {
        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The registration token of this app instance, made once per run and again on each refresh.</summary>
        public virtual string Token { get; private set; } = NewToken();

        /// <summary>Host input: Firebase gives this app instance a new token (the runner then calls OnTokenRefresh).</summary>
        public void Refresh() => Token = NewToken();

        private static string NewToken() => Guid.NewGuid().ToString("N") + ":" + Guid.NewGuid().ToString("N");
    }

    /// <summary>The runner creates the app's subclass and calls OnTokenRefresh when the token changes.</summary>
    public partial class FirebaseInstanceIdService : Android.App.Service
    {
        public FirebaseInstanceIdService()
        {
        }

        protected FirebaseInstanceIdService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.OS.IBinder OnBind(Android.Content.Intent intent) => null;

        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Firebase.Messaging
{
    /// <summary>The runner creates the app's subclass and calls OnMessageReceived with a pushed message.</summary>
    public partial class FirebaseMessagingService : Android.App.Service
    {
        public FirebaseMessagingService()
        {
        }

        protected FirebaseMessagingService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.OS.IBinder OnBind(Android.Content.Intent intent) => null;

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public sealed partial class RemoteMessage : Java.Lang.Object
    {
        /// <summary>Host input: a push message with its data payload.</summary>
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
        }

        public IDictionary<string, string> Data { get; }
    }
}
