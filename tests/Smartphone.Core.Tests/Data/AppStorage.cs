using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Tests.Data
{
    /// <summary>
    /// The app's storage in a temporary folder, with the configuration database on it, registered as the platform registers them.
    /// </summary>
    public sealed class AppStorage : IDisposable
    {
        private readonly Database _database;

        public AppStorage()
        {
            Folder = Directory.CreateTempSubdirectory("smartphone-core-").FullName;
            _database = new Database(() => new SQLiteDatabaseImplementation(Path.Combine(Folder, "config.db3")));
            ConfigurationDatabase = new ConfigurationDatabase(_database);
            ServiceRegistry.RegisterService<IStorageProvider>(new FolderStorageProvider(Folder));
            ServiceRegistry.RegisterService<IConfigurationDatabase>(ConfigurationDatabase);
        }

        public string Folder { get; }

        public IConfigurationDatabase ConfigurationDatabase { get; }

        /// <summary>Puts an application file where the agent puts them: the Configuration folder of the app's documents.</summary>
        public void WriteApplicationFile(JObject application)
        {
            var folder = Path.Combine(Folder, "Documents", "Configuration");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "application.json"), application.ToString());
        }

        public void Dispose()
        {
            ServiceRegistry.RemoveService<IConfigurationDatabase>();
            ServiceRegistry.RemoveService<IStorageProvider>();
            _database.Close();
            Directory.Delete(Folder, true);
        }

        private class FolderStorageProvider : BaseStorageProvider
        {
            private readonly string _folder;

            public FolderStorageProvider(string folder)
            {
                _folder = folder;
            }

            public override string GetPathForFile(string fileName, bool useDocumentsFolder = false, bool isPrivate = true)
            {
                return Path.Combine(_folder, useDocumentsFolder ? "Documents" : isPrivate ? string.Empty : "Public", fileName);
            }

            public override IEnumerable<string> GetFileData(string path, string extension)
            {
                return Directory.GetFiles(path, extension).Select(File.ReadAllText).ToList();
            }

            public override string ReadFile(string fileName)
            {
                var path = GetPathForFile(fileName);
                return File.Exists(path) ? File.ReadAllText(path) : null;
            }

            public override void SaveFile(string fileName, string fileContents) => File.WriteAllText(GetPathForFile(fileName), fileContents);
            public override bool FileExists(string path, bool useDocumentsFolder = false, bool isPrivate = true) => File.Exists(GetPathForFile(path, useDocumentsFolder, isPrivate));
            public override void DeleteFile(string path, bool useDocumentFolder = false, bool isPrivate = true) => File.Delete(GetPathForFile(path, useDocumentFolder, isPrivate));
            public override void DeleteFiles(Func<string, bool> deleteMatchFunc) => throw new NotSupportedException();
            public override void MoveFile(string oldPath, string newPath) => throw new NotSupportedException();
            public override void SaveImage(string fileName, byte[] content) => throw new NotSupportedException();
            public override byte[] LoadImage(string fileName) => throw new NotSupportedException();
            public override byte[] LoadFile(string fileName, bool useDocumentFolder = false, bool isPrivate = true) => throw new NotSupportedException();
            public override IEnumerable<Tuple<string, string>> GetFileList(bool isPrivate = true) => throw new NotSupportedException();
        }
    }
}
