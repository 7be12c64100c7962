// Stand-in for AndroidX.Core.Content (Xamarin.AndroidX): the permissions the app holds on the host device, drawables by id, and FileProvider's content URIs for files.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    public partial class ContextCompat : Java.Lang.Object
    {
        private static readonly HashSet<string> Granted = new HashSet<string>();

        protected ContextCompat()
        {
        }

        /// <summary>Host input: the person grants a permission in the device settings (ActivityCompat.RequestPermissions grants too).</summary>
        public static void Grant(string permission)
        {
            lock (Granted)
            {
                Granted.Add(permission);
            }
        }

        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (Granted)
            {
                return Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        public static Drawable GetDrawable(Context context, int id) => AndroidX.Platform.Late.GetDrawable(context, id);
    }

    /// <summary>Serves files under content URIs of the form content://authority/root/absolute-path.</summary>
    public partial class FileProvider : Android.Content.ContentProvider
    {
        public FileProvider()
        {
        }

        protected FileProvider(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.PlainUri.Parse("content://" + authority + "/root" + System.IO.Path.GetFullPath(file.Path));

        /// <summary>The file a URI handed out by GetUriForFile stands for, or null for another URI.</summary>
        public static Java.IO.File GetFileForUri(Android.Net.Uri uri)
        {
            var text = uri?.ToString() ?? string.Empty;
            var root = text.IndexOf("/root/", "content://".Length, StringComparison.Ordinal);
            return text.StartsWith("content://", StringComparison.Ordinal) && root > 0 ? new Java.IO.File(text.Substring(root + "/root".Length)) : null;
        }
    }
}
