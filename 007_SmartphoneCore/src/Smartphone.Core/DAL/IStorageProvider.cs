using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;

namespace Smartphone.Core.DAL
{
    public interface IStorageProvider
    {
        /// <summary>
        /// The two flags default to false and true here and in DeleteFile, LoadFile and
        /// GetPathForFile. Pass the same pair to each call so they all resolve the same file.
        /// </summary>
        bool FileExists(string path, bool useDocumentFolder = false, bool isPrivate = true);


        void DeleteFile(string path, bool useDocumentFolder = false, bool isPrivate = true);

        void DeleteFiles(Func<string, bool> deleteMatchFunc);
		
		void MoveFile(string oldPath, string newPath);

        /// <summary>
        /// SaveFile, ReadFile, SaveImage and LoadImage take no location flags, unlike LoadFile.
        /// </summary>
        void SaveFile(string fileName, string fileContents);

        string ReadFile(string fileName);

        void SaveImage(string fileName, byte[] contents);

        byte[] LoadImage(string fileName);

        byte[] LoadFile(string fileName, bool useDocumentFolder = false, bool isPrivate = true);

        /// <summary>
        /// Retrieve the last modified date of a given file name.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        DateTime? GetLastModified(string fileName);

        /// <summary>
        /// Save a value type to json data.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        void Save<T>(T value);

        /// <summary>
        /// Read a json file to a value type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T Read<T>();


        IEnumerable<string> GetFileData(string directory, string extension);

        IEnumerable<Tuple<string, string>> GetFileList(bool isPrivate = true);

        string GetPathForFile(string fileName, bool useDocumentsFolder = false, bool isPrivate = true);
    }
}
