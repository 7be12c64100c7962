/*
 * File access in public storage: find files by pattern as streams, write or append text, check
 * whether a file exists and resolve paths, optionally under the documents folder.
 */
using System.Collections.Generic;
using System.IO;

namespace Smartphone.Core.DAL
{
    public interface IPublicStorageProvider
    {
        IEnumerable<Stream> FindFiles(string pattern);
        void CreateOrUpdateFile(string fileName, string content, bool useDocumentFolder, bool append);
        bool FileExists(string path, bool useDocumentFolder = false);
        string GetPathForFile(string fileName, bool useDocumentsFolder = false);
    }
}
