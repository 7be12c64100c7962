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

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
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

        public override bool OnCreate() => true;

        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;

        public override string GetType(Android.Net.Uri uri) =>
            System.IO.Path.GetExtension(GetFileForUri(uri)?.Path ?? string.Empty).ToLowerInvariant() switch
            {
                ".jpg" or ".jpeg" => "image/jpeg",
                ".png" => "image/png",
                ".pdf" => "application/pdf",
                _ => "application/octet-stream",
            };

        public override Android.Net.Uri Insert(Android.Net.Uri uri, Android.Content.ContentValues values) => throw new NotSupportedException("No external inserts");

        public override int Update(Android.Net.Uri uri, Android.Content.ContentValues values, string selection, string[] selectionArgs) => throw new NotSupportedException("No external updates");

        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => System.IO.File.Exists(GetFileForUri(uri)?.Path) ? Delete(GetFileForUri(uri).Path) : 0;

        private static int Delete(string path)
        {
            System.IO.File.Delete(path);
            return 1;
        }

        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/root" + System.IO.Path.GetFullPath(file.Path));

        /// <summary>The file a URI handed out by GetUriForFile stands for, or null for another URI.</summary>
        public static Java.IO.File GetFileForUri(Android.Net.Uri uri)
        {
            var text = uri?.ToString() ?? string.Empty;
            var root = text.IndexOf("/root/", "content://".Length, StringComparison.Ordinal);
            return text.StartsWith("content://", StringComparison.Ordinal) && root > 0 ? new Java.IO.File(text.Substring(root + "/root".Length)) : null;
        }
    }
}
