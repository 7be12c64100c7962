/*
 * Runs without visible UI, pulls files from a content provider into this app's private files
 * folder, then finishes. OnCreate asks the provider for a FileList of source paths and cuts each
 * down to the part after "/files/". IsInsideFolder then rejects any path whose local target would
 * fall outside that folder. CopyFiles copies the rest through the same client.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Util;
using Smartphone.App.Android.Business;
using Environment = Android.OS.Environment;

namespace Smartphone.App.Android.UI.Activities
{
  using System.Linq;

  using Java.IO;
  using Java.Lang;

  [Activity(Label = "MigrationActivity", Exported = true, Theme = "@android:style/Theme.NoDisplay")]
  public class MigrationActivity : Activity
  {
    protected override void OnCreate(Bundle? savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      var applicationInfo = PackageManager.GetPackageInfo(PackageName, 0).ApplicationInfo;
      var fileTarget = applicationInfo.DataDir + "/files/";
      
      var client = Application.Context.ContentResolver.AcquireContentProviderClient(FileTransferContract.ContentBaseUri);
      // With no provider the client is null, so the result is null and the else branch logs that
      // there is nothing to copy.
      var doMigrationResult = client?.Call("cannotbenull", null, null);
      if (doMigrationResult != null && doMigrationResult.ContainsKey("FileList"))
      {
        var fileList = doMigrationResult.GetStringArrayList("FileList").ToList();
        if (fileList.Any())
        {
          var rootIndex = fileList.FirstOrDefault().IndexOf("/files/");

          foreach (var source in fileList)
          {
            // The offset comes from the first entry and is applied to every entry: for
            // "/data/x/files/a/b.txt" rootIndex is 7, so path is "a/b.txt".
            var path = source.Substring(rootIndex + 7, source.Length - (rootIndex + 7)); // 7 == "/files/".Length
            
            var target = new File(fileTarget + path);
            if (!IsInsideFolder(target, fileTarget))
            {
              Log.Debug("Fluid", "Migration - skipped " + path);
              continue;
            }

            CopyFiles(Uri.WithAppendedPath(FileTransferContract.ContentBaseFolderUri, path), target, client);
          }
       }
      }
      else
      {
        Log.Debug("Fluid", "Migration - no files to copy");
      }
      Finish();
    }

    /// <summary>
    /// Canonical paths resolve ".." and symlinks before the prefix check. The added separator stops
    /// a sibling such as "files2" from matching "files". An IOException counts as outside.
    /// </summary>
    private static bool IsInsideFolder(File target, string folder)
    {
      try
      {
        var basePath = new File(folder).CanonicalPath + File.Separator;
        return target.CanonicalPath.StartsWith(basePath, System.StringComparison.Ordinal);
      }
      catch (IOException)
      {
        return false;
      }
    }

    /// <summary>
    /// Creates missing parent folders and copies in 1024-byte chunks only when the target does not
    /// exist yet. An existing file is left alone and only logged. Java exceptions are logged and
    /// swallowed, so OnCreate goes on to the next file.
    /// </summary>
    public void CopyFiles(Uri sourceUri, File target, ContentProviderClient client)
    {
      try
      {
        File parent = target.ParentFile;
        if (parent != null && !parent.Exists() && !parent.Mkdirs())
        {
          throw new IOException("Cannot create dir " + parent.AbsolutePath);
        }
        if(!target.Exists())
        {
          InputStream inStream = new FileInputStream(client.OpenFile(sourceUri, "rw").FileDescriptor);
          OutputStream outStream = new FileOutputStream(target);
          byte[] buf = new byte[1024];
          int len;

          while ((len = inStream.Read(buf)) > 0)
          {
            outStream.Write(buf, 0, len);
          }
          inStream.Close();
          outStream.Close();
        }
        else
        {
          Log.Debug("Fluid", "Migration - copied " + target.AbsoluteFile);
        }
      }
      catch (Java.Lang.Exception e)
      {
        Log.Debug("Fluid", "Migration - " + e.Message);
      }
    }
  }
}
