// Stand-in for the previous app (Pelsaro Fluid) as far as the app migrates from it: its FileTransferProvider, which offers the files of its data folder to the app that replaces it.
using System.IO;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.OS;

namespace AndroidHost
{
    /// <summary>
    /// The previous app's provider at content://com.pelsaro.fluid.FileTransferProvider: Call lists the files of its folder
    /// "files" (FileList: their full paths), OpenFile opens one by its path under /files.
    /// </summary>
    internal sealed class PreviousAppFiles : ContentProvider
    {
        public const string Authority = "com.pelsaro.fluid.FileTransferProvider";

        private readonly string _files;

        public PreviousAppFiles(string dataFolder)
        {
            _files = Path.Combine(Path.GetFullPath(dataFolder), "files");
        }

        public override bool OnCreate() => true;

        public override Bundle Call(string method, string arg, Bundle extras)
        {
            var bundle = new Bundle();
            bundle.PutStringArrayList("FileList", Directory.Exists(_files) ? Directory.GetFiles(_files, "*", SearchOption.AllDirectories).ToList() : new System.Collections.Generic.List<string>());
            return bundle;
        }

        public override ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode)
        {
            var path = Path.GetFullPath(_files + uri.Path.Substring(uri.Path.IndexOf("/files") + "/files".Length));
            if (!path.StartsWith(_files + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(uri.ToString());
            }
            return ParcelFileDescriptor.Open(new Java.IO.File(path), ParcelFileMode.ReadWrite);
        }

        public override ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;

        public override string GetType(Android.Net.Uri uri) => null;

        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values) => null;

        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => 0;

        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => 0;
    }
}
