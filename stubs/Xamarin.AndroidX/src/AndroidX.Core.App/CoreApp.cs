// Stand-in for AndroidX.Core.App (Xamarin.AndroidX): runtime permission requests answered by the host runner's person, and NotificationCompat over the platform notification builder.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        private static readonly HashSet<string> Denied = new HashSet<string>();

        /// <summary>Host input: whether the person allows the permissions the app asks for (true by default).</summary>
        public static bool AllowRequests { get; set; } = true;

        /// <summary>Asks the person; the answer reaches the activity's OnRequestPermissionsResult on its UI thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = permissions.Select(p =>
            {
                lock (Denied)
                {
                    if (AllowRequests)
                    {
                        Grant(p);
                        Denied.Remove(p);
                        return Permission.Granted;
                    }

                    Denied.Add(p);
                    return Permission.Denied;
                }
            }).ToArray();

            System.Threading.Tasks.Task.Run(() => activity.RunOnUiThread(() =>
                activity.OnRequestPermissionsResult(requestCode, permissions, results)));
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            lock (Denied)
            {
                return Denied.Contains(permission);
            }
        }
    }

    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityLow = -1;
        public const int PriorityHigh = 1;

        public partial class Builder : Java.Lang.Object
        {
            private readonly Notification.Builder _builder;

            public Builder(Context context)
            {
                _builder = new Notification.Builder(context);
            }

            public virtual Builder SetContentTitle(string title) => Chain(_builder.SetContentTitle(title));

            public virtual Builder SetContentText(string text) => Chain(_builder.SetContentText(text));

            public virtual Builder SetContentIntent(PendingIntent intent) => Chain(_builder.SetContentIntent(intent));

            public virtual Builder SetGroup(string groupKey) => Chain(_builder.SetGroup(groupKey));

            public virtual Builder SetSmallIcon(int icon) => Chain(_builder.SetSmallIcon(icon));

            public virtual Builder SetAutoCancel(bool autoCancel) => Chain(_builder.SetAutoCancel(autoCancel));

            public virtual Builder SetColor(int argb) => Chain(_builder.SetColor(argb));

            public virtual Notification Build() => _builder.Build();

            private Builder Chain(Notification.Builder _) => this;
        }
    }
}
