/*
 * Reads and writes files in external storage, gated on the write-storage permission. FindFiles
 * lazily hands out import files from a folder named after the package. Each file is moved into the
 * app cache, opened for reading, and its cached copy deleted once the caller asks for the next
 * item. CreateOrUpdateFile and the path helpers resolve names against either the external storage
 * root or the app's external Documents folder.
 */
using System.IO;
using Smartphone.Core.DAL;

using AndroidX.Core.Content;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Providers
{
  public class PublicStorageProvider : IPublicStorageProvider
  {
    private readonly string _path;
    private readonly object _lock = new object();
    private string _cachedir;

    public PublicStorageProvider(Context c)
    {
      // _path is the package-named import folder on external storage; _cachedir is where each file
      // is staged while the caller reads it.
      _path = Path.Combine(Environment.ExternalStorageDirectory.AbsolutePath, c.PackageName);
      _cachedir = c.CacheDir.AbsolutePath;
    }

    public IEnumerable<Stream> FindFiles(string pattern)
    {
      var logger = ServiceRegistry.RequestService<ILoggingHandler>();

      // Without the storage permission the sequence is simply empty.
      if(HasPermission())
      {
        logger?.LogMessage(LoggingLevel.Info, "Try loading a local configuration from " + _path + ". ");
        if (Directory.Exists(_path))
        {
          var files = Directory.GetFiles(_path, pattern);
          logger?.LogMessage(LoggingLevel.Info, $"Found {files.Length} files from {_path}. ");
          foreach (var f in files)
          {
            var dest = Path.Combine(_cachedir, Path.GetFileName(f));
            var filename = Path.GetFileNameWithoutExtension(f);
            logger?.LogMessage(LoggingLevel.Info, $"Found file {filename} in public storage");

            // File.Move does not overwrite, so a leftover cache file of the same name is deleted
            // first.
            if (File.Exists(dest))
            {
              logger?.LogMessage(LoggingLevel.Info, $"Deleting existing cache file from {dest}");
              File.Delete(dest);
            }

            logger?.LogMessage(LoggingLevel.Info, $"Moving import file to {dest} and open.");
            // Moving rather than copying takes the file out of the import folder, so each file is
            // handed out only once.
            File.Move(f, dest);
            yield return File.Open(dest, FileMode.Open, FileAccess.Read);
            // This runs only when the caller advances the enumerator. The stream is not closed
            // here, so disposing it is the caller's job, and an enumeration stopped early leaves
            // the last file in the cache.
            File.Delete(dest); //Dont leave the file here when the stream is consumed
          }
        }
        else
        {
          logger?.LogMessage(LoggingLevel.Info, "Try loading a local configuration from " + _path + ", but the directory does not exist. ");
        }
      }
    }

    public void CreateOrUpdateFile(string fileName, string content, bool useDocumentFolder, bool append)
    {
      if(HasPermission())
      {
        var path = GetPath(fileName, useDocumentFolder);
        // The lock serialises writes through this instance, so appends to one file do not
        // interleave.
        lock (_lock)
        {
          using (var streamWriter = new StreamWriter(path, append))
          {
            streamWriter.Write(content);
            streamWriter.Close();
          }
        }
      }
    }

    public bool FileExists(string path, bool useDocumentFolder = false)
    {
      return File.Exists(GetPath(path, useDocumentFolder));
    }

    public string GetPathForFile(string fileName, bool useDocumentsFolder = false)
    {
      if (!useDocumentsFolder)
      {
        return GetPath(fileName);
      }
      else
      {
        return Path.Combine(Application.Context.GetExternalFilesDir(Environment.DirectoryDocuments).AbsolutePath, fileName);
      }
    }

    private bool HasPermission()
    {
      if (ContextCompat.CheckSelfPermission(Application.Context, global::Android.Manifest.Permission.WriteExternalStorage) != global::Android.Content.PM.Permission.Granted)
      {
        LogDebug("Storage permission not granted");
        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// A null or empty file name returns the folder itself rather than a file path.
    /// </summary>
    private string GetPath(string fileName, bool useDocumentFolder = false)
    {
      string path;

      if (useDocumentFolder)
      {
        path = Application.Context.GetExternalFilesDir(Environment.DirectoryDocuments).AbsolutePath;
      }
      else
      {
        path = Environment.ExternalStorageDirectory.AbsolutePath;
      }

      if (string.IsNullOrEmpty(fileName))
        return path;
      else
        return Path.Combine(path, fileName);
    }

    private void LogDebug(string value)
    {
      Log.Debug("Fluid", value);
    }
  }
}
