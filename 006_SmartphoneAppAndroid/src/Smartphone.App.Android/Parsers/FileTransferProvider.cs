/*
 * Exposes the app's private files folder to other apps through an exported content provider whose
 * standard query, insert, update, delete and type operations return null or -1. Call rebuilds
 * FileList by walking the folder tree under the app data directory and returns every file's
 * absolute path in a bundle under the key FileList. OpenFile maps a URI path to a file under that
 * same folder and opens it read-write. Both Call and OpenFile overwrite OriginalFolder, so its
 * value reflects only the latest of those calls.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;

namespace Smartphone.App.Android.Business.Providers
{
  [ContentProvider(new[] { "${applicationId}.FileTransferProvider" },
    Permission = "core.pelsaro.permission.CONTENT_PROVIDER",
    Exported = true)]
  public class FileTransferProvider : ContentProvider
  {
    public List<string> FileList { get; set; }

    public Java.IO.File OriginalFolder { get; set; }

    public override int Delete(Uri uri, string selection, string[] selectionArgs)
    {
      return -1;
    }

    public override string GetType(Uri uri)
    {
      return null;
    }

    public override Uri Insert(Uri uri, ContentValues values)
    {
      return null;
    }

    public override bool OnCreate()
    {
      return true;
    }

    public override ICursor Query(Uri uri, string[] projection, string selection,
        string[] selectionArgs, string sortOrder)
    {
      return null;
    }

    public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
    {
      return -1;
    }

    public override Bundle Call(string method, string arg, Bundle extras)
    {
      var i = global::Android.App.Application.Context.PackageManager.GetPackageInfo(
                  global::Android.App.Application.Context.PackageName, 0);

      OriginalFolder = new Java.IO.File(i.ApplicationInfo.DataDir + "/files");

      FileList = new List<string>();

      // CreateFileList recurses into subfolders, so nested files come back as one flat list of
      // absolute paths.
      foreach (var file in OriginalFolder.ListFiles())
      {
        CreateFileList(file);
      }

      var bundle = new Bundle();
      bundle.PutStringArrayList("FileList", FileList);

      return bundle;
    }

    public override ParcelFileDescriptor OpenFile(Uri uri, string mode)
    {
      var i = global::Android.App.Application.Context.PackageManager.GetPackageInfo(
                  global::Android.App.Application.Context.PackageName, 0);

      // Skips past "/files"; for example, a path of /x/files/a/b.txt gives index 2 + 6 = 8, so
      // fileName is /a/b.txt and keeps the leading slash needed for the concatenation below.
      var myUri= uri.Path.IndexOf("/files")+6; // +6 to take the full folder name of /files not only /file

      var fileName = uri.Path.Substring(myUri, uri.Path.Length-myUri);

      var baseFolder = new Java.IO.File(i.ApplicationInfo.DataDir + "/files");
      OriginalFolder = new Java.IO.File(i.ApplicationInfo.DataDir + "/files"+fileName);

      // Canonical paths resolve ".." segments and links, so a name that would leave the files
      // folder fails the prefix test and raises FileNotFoundException; adding the separator also
      // rejects the folder itself and sibling names such as files2.
      var basePath = baseFolder.CanonicalPath;
      var targetPath = OriginalFolder.CanonicalPath;
      if (!targetPath.StartsWith(basePath + Java.IO.File.Separator, System.StringComparison.Ordinal))
        throw new Java.IO.FileNotFoundException(uri.ToString());

      return ParcelFileDescriptor.Open(OriginalFolder, ParcelFileMode.ReadWrite);
    }

    private void CreateFileList(Java.IO.File file)
    {
      // Plain files are recorded; directories are walked recursively.
      if (!file.IsDirectory)
      {
        FileList.Add(file.AbsoluteFile.AbsolutePath);
        return;
      }

      foreach (var f in file.ListFiles())
      {
        CreateFileList(f);
      }
    }
  }
}
