/*
 * Abstract base for IStorageProvider implementations: subclasses supply the file operations, and
 * the base adds typed Save and Read built on them. Each type is stored as one JSON file named
 * after the type's short name, so Save<Settings> writes Settings.json and Read<Settings> reads
 * that same file back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.DAL
{
    public abstract class BaseStorageProvider : IStorageProvider
    {
        public abstract bool FileExists(string path, bool useDocumentsFolder = false, bool isPrivate = true);
        public abstract void DeleteFile(string path, bool useDocumentFolder = false, bool isPrivate = true);
        public abstract void DeleteFiles(Func<string, bool> deleteMatchFunc);
        public abstract void MoveFile(string oldPath, string newPath);
        public abstract void SaveFile(string fileName, string fileContents);
        public abstract string ReadFile(string fileName);

        public abstract void SaveImage(string fileName, Byte[] content);
        public abstract Byte[] LoadImage(string fileName);

        public abstract byte[] LoadFile(string fileName, bool useDocumentFolder = false, bool isPrivate = true);

        public abstract IEnumerable<string> GetFileData(string path, string extension);

        public abstract IEnumerable<Tuple<string, string>> GetFileList(bool isPrivate = true);

        public abstract string GetPathForFile(string fileName, bool useDocumentsFolder = false, bool isPrivate = true);

        /// <summary>
        /// Providers that cannot report a modification time keep this default of null.
        /// </summary>
        public virtual DateTime? GetLastModified(string fileName)
        {
            return null;
        }

        public void Save<T>(T value)
        {
            var json = JsonConvert.SerializeObject(value);
            // Only the short type name is used, so types with the same Name in different
            // namespaces map to the same file.
            SaveFile($"{typeof(T).Name}.json", json);
        }

        public T Read<T>()
        {
            var file = ReadFile($"{typeof(T).Name}.json");

            // A null or empty result from ReadFile gives default(T), which is null for reference
            // types, and no deserialization is attempted.
            if (!String.IsNullOrEmpty(file))
            {
                return JsonConvert.DeserializeObject<T>(file);
            }

            return default(T);
        }
    }
}
