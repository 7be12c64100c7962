/*
 * File storage for Android built on System.IO. Every relative name resolves through GetPath into
 * app-private personal storage, the app's external files folder, or its external Documents folder.
 * Text and byte reads and text writes are serialized on one instance lock, while deletes, moves,
 * image saves and image loads run without it. ReadFile, LoadFile and LoadImage return null for a
 * missing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;

using Smartphone.Core.Business;
using Smartphone.Core.DAL;


namespace Smartphone.App.Android.Business.Providers
{
    public class StorageProvider : BaseStorageProvider
    {
        private readonly object _lock = new object();

        public override bool FileExists(string path, bool useDocumentsFolder = false, bool isPrivate = true)
        {
            return File.Exists(GetPath(path, useDocumentsFolder, isPrivate));
        }

        public override void DeleteFile(string path, bool useDocumentFolder = false, bool isPrivate = true)
        {
            File.Delete(GetPath(path, useDocumentFolder, isPrivate));
        }

        /// <summary>
        /// Only names in the private folder are matched, and the predicate receives the bare file
        /// name, e.g. "log1.txt", not the full path.
        /// </summary>
        public override void DeleteFiles(Func<string, bool> deleteMatchFunc)
        {
            var filelist = Directory.GetFiles(GetPath(string.Empty)).Select(Path.GetFileName).ToList();
            foreach (var file in filelist)
            {
                if (deleteMatchFunc(file))
                    File.Delete(GetPath(file));
            }
        }

        /// <summary>
        /// Both names resolve to the private folder. If the target already exists it is kept
        /// unchanged and the source is still deleted, so the source contents are discarded. A
        /// missing source does nothing.
        /// </summary>
        public override void MoveFile(string oldFileName, string newFileName)
        {
            string oldFilePath = GetPath(oldFileName, isPrivate: true);
            if (File.Exists(oldFilePath))
            {
                string newFilePath = GetPath(newFileName, isPrivate: true);

                if (!File.Exists(newFilePath))
                    File.Copy(oldFilePath, newFilePath);

                File.Delete(oldFilePath);
            }
        }

        public override void SaveFile(string fileName, string fileContents)
        {
            // The old file is deleted outside the lock and the new one is written inside it. The
            // writer is opened without append, so the contents are replaced either way.
            string path = GetPath(fileName);

            // remove old file before creating a new one
            if (File.Exists(path))
                File.Delete(path);

            lock (_lock)
            {
                using (var file = new StreamWriter(path, false))
                {
                    file.Write(fileContents);
                    file.Close();
                }
            }
        }

        public override string ReadFile(string fileName)
		{
			var filePath = GetPath(fileName);
		    string data = null;

            if (File.Exists(filePath))
            {
                lock (_lock)
                {
                    using (FileStream filestream = File.OpenRead(GetPath(fileName)))
                    using (var sr = new StreamReader(filestream))
                    {
                        data = sr.ReadToEnd();
                        sr.Close();
                    }
                }
            }

		    return data;
		}

        public override byte[] LoadFile(string fileName, bool useDocumentFolder = false, bool isPrivate = true)
        {
            string logfile = GetPath(fileName, useDocumentFolder, isPrivate);

            byte[] bytes = null;
            // The whole file is read in one call with its length cast to int, so its size must fit
            // in an int.
            if (File.Exists(logfile))
            {
                lock (_lock)
                {
                    using (var fs = File.OpenRead(GetPath(fileName, useDocumentFolder, isPrivate)))
                    using (var reader = new BinaryReader(fs))
                    {
                        bytes = reader.ReadBytes((int)fs.Length);
                        reader.Close();
                    }
                }
            }
            return bytes;
        }

        /// <summary>
        /// The path is used as given, not through GetPath, and extension is a search pattern such
        /// as "*.json". Files are returned oldest creation time first, and each one is opened and
        /// read only when the caller enumerates to it.
        /// </summary>
        public override IEnumerable<string> GetFileData(string path, string extension)
        {
            var files = Directory.GetFiles(path, extension).Select(f => new { Path = f, Created = Directory.GetCreationTime(f) }).OrderBy(f => f.Created);

            foreach (var file in files)
            {
                using (var fs = File.Open(file.Path, FileMode.Open, FileAccess.Read))
                using (var sw = new StreamReader(fs))
                {
                    yield return sw.ReadToEnd();
                }
            }
        }

        public override IEnumerable<Tuple<string, string>> GetFileList(bool isPrivate = true)
        {
            // Lists name and full-path pairs from the private folder or, when isPrivate is false,
            // from the external files folder.
            string path = isPrivate ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) : Application.Context.GetExternalFilesDir(null)?.AbsolutePath;
            var files = Directory.GetFiles(path);
            foreach (var file in files)
            {
                yield return new Tuple<string, string>(Path.GetFileName(file), file);
            }
        }

        public override string GetPathForFile(string fileName, bool useDocumentsFolder = false, bool isPrivate = true)
        {
            if (!useDocumentsFolder)
                return GetPath(fileName, useDocumentsFolder, isPrivate);

            // Documents paths come straight from the external Documents folder, ignoring
            // isPrivate.
            var external = Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments);
            return Path.Combine(external.AbsolutePath, fileName);
        }

        private String GetPath(String fileName, bool useDocumentFolder = false, bool isPrivate = true)
        {
            // useDocumentFolder takes precedence over isPrivate. An empty or null name returns the
            // directory itself, which DeleteFiles relies on to list the private folder.
            var directory = useDocumentFolder
                ? Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath
                : (isPrivate ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) : Application.Context.GetExternalFilesDir(null)?.AbsolutePath);
            if (string.IsNullOrEmpty(fileName))
                return directory;
            return Path.Combine(directory, fileName);
        }

        public override void SaveImage(string fileName, byte[] contents)
        {
            // File.Create overwrites any existing file with the new bytes.
            using (var fs = File.Create(GetPath(fileName)))
            using (var writer = new BinaryWriter(fs))
            {
                writer.Write(contents);
            }
        }

        public override byte[] LoadImage(string fileName)
        {
            if (File.Exists(GetPath(fileName)))
            {
                using (var fs = File.OpenRead(GetPath(fileName)))
                using (var reader = new BinaryReader(fs))
                {
                    return reader.ReadBytes((int)fs.Length);
                }
            }

            return null;
        }
    }
}
