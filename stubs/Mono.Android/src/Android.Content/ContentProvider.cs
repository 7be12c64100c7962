// Stand-in for Android's content provider plumbing: ContentProvider, ContentResolver, ContentProviderClient, ContentValues, ContentUris and the receiver/provider attributes (Mono.Android); members the app calls only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class ContentProvider : Java.Lang.Object
    {
        protected ContentProvider()
        {
        }

        protected ContentProvider(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract bool OnCreate();

        public abstract ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);

        public abstract string GetType(Android.Net.Uri uri);

        public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);

        public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);

        public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);

        public virtual Bundle Call(string method, string arg, Bundle extras) => null;

        public virtual ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode) => throw new FileNotFoundException(uri?.ToString());
    }

    /// <summary>
    /// Reaches content by URI: providers registered by authority (the runner registers the app's own with <see cref="RegisterProvider"/>),
    /// file URIs, and for other authorities (calendar, media) a plain in-memory table per URI path.
    /// </summary>
    public partial class ContentResolver : Java.Lang.Object
    {
        private static readonly Dictionary<string, ContentProvider> Providers = new Dictionary<string, ContentProvider>();

        private static readonly Dictionary<string, List<ContentValues>> Tables = new Dictionary<string, List<ContentValues>>();

        internal ContentResolver()
        {
        }

        public static void RegisterProvider(string authority, ContentProvider provider)
        {
            lock (Providers)
            {
                Providers[authority] = provider;
            }
        }

        internal static ContentProvider FindProvider(string authority)
        {
            lock (Providers)
            {
                return authority != null && Providers.TryGetValue(authority, out var provider) ? provider : null;
            }
        }

        public ContentProviderClient AcquireContentProviderClient(Android.Net.Uri uri) => AcquireContentProviderClient(uri?.Authority);

        public ContentProviderClient AcquireContentProviderClient(string authority)
        {
            var provider = FindProvider(authority);
            return provider == null ? null : new ContentProviderClient(provider);
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            var provider = FindProvider(uri.Authority);
            if (provider != null)
            {
                return provider.OpenFile(uri, "r").OpenStream();
            }
            return new FileStream(uri.Scheme == "file" ? uri.Path : uri.ToString(), FileMode.Open, FileAccess.Read);
        }

        public Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            var provider = FindProvider(uri.Authority);
            if (provider != null)
            {
                return provider.Insert(uri, values);
            }
            lock (Tables)
            {
                var table = Table(uri);
                long id = table.Count == 0 ? 1 : table.Max(row => row.GetAsLong("_id")) + 1;
                var row = new ContentValues(values);
                row.Put("_id", id);
                table.Add(row);
                return ContentUris.WithAppendedId(uri, id);
            }
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var provider = FindProvider(uri.Authority);
            if (provider != null)
            {
                return provider.Query(uri, projection, selection, selectionArgs, sortOrder);
            }
            lock (Tables)
            {
                var rows = Table(uri);
                var columns = projection ?? rows.SelectMany(row => row.KeySet()).Distinct().ToArray();
                var cursor = new MatrixCursor(columns);
                foreach (var row in rows)
                {
                    cursor.AddRow(columns.Select(column => row.Get(column)).ToArray());
                }
                return cursor;
            }
        }

        public int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        {
            var provider = FindProvider(uri.Authority);
            if (provider != null)
            {
                return provider.Delete(uri, where, selectionArgs);
            }
            if (uri.Scheme == "file")
            {
                if (!File.Exists(uri.Path))
                {
                    return 0;
                }
                File.Delete(uri.Path);
                return 1;
            }
            lock (Tables)
            {
                // content://authority/table/id removes one row; content://authority/table every row.
                if (long.TryParse(uri.LastPathSegment, out long id))
                {
                    var parent = uri.ToString();
                    return Table(Android.Net.Uri.Parse(parent.Substring(0, parent.LastIndexOf('/')))).RemoveAll(row => row.GetAsLong("_id") == id);
                }
                var table = Table(uri);
                int count = table.Count;
                table.Clear();
                return count;
            }
        }

        private static List<ContentValues> Table(Android.Net.Uri uri)
        {
            var key = uri.Authority + uri.Path;
            if (!Tables.TryGetValue(key, out var table))
            {
                table = new List<ContentValues>();
                Tables[key] = table;
            }
            return table;
        }
    }

    /// <summary>A connection to one provider.</summary>
    public partial class ContentProviderClient : Java.Lang.Object
    {
        private readonly ContentProvider _provider;

        internal ContentProviderClient(ContentProvider provider)
        {
            _provider = provider;
        }

        public Bundle Call(string method, string arg, Bundle extras) => _provider.Call(method, arg, extras);

        public ParcelFileDescriptor OpenFile(Android.Net.Uri url, string mode) => _provider.OpenFile(url, mode);
    }

    /// <summary>Column name → value, for a row to insert or update.</summary>
    public sealed partial class ContentValues : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ContentValues()
        {
        }

        public ContentValues(ContentValues from)
        {
            foreach (var pair in from._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        public ICollection<string> KeySet() => _values.Keys.ToList();

        public void Put(string key, string value) => _values[key] = value;

        public void Put(string key, int value) => _values[key] = value;

        public void Put(string key, long value) => _values[key] = value;

        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;

        public long GetAsLong(string key) => Get(key) is IConvertible value ? value.ToInt64(null) : 0;
    }

    public static partial class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.WithAppendedPath(contentUri, id.ToString());
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed partial class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities)
        {
            Authorities = authorities;
        }

        public string[] Authorities { get; }

        public bool Exported { get; set; }

        public bool GrantUriPermissions { get; set; }

        public string Permission { get; set; }
    }
}
