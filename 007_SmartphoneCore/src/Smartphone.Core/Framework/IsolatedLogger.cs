/*
 * Keeps a small text log, log.txt, in the application's isolated storage. WriteEntry deletes the
 * file once it passes 10,000 bytes and then appends one line, so the log restarts rather than
 * grows. GetLogLines reads all lines back and returns the newest first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Framework
{
    public static class IsolatedLogger
    {
        public static void WriteEntry(string s)
        {
            const string logFileName = "log.txt";
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            using (IsolatedStorageFileStream isfs = isf.OpenFile(logFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // Length is in bytes. The whole file is deleted, so every earlier entry is lost
                // and the new line starts a fresh file.
                if (isfs.Length > 10000)
                {
                    isfs.Close();
                    isf.DeleteFile(logFileName);
                }
            }

            using (IsolatedStorageFileStream isfs = isf.OpenFile(logFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // Without this seek, OpenOrCreate starts writing at offset 0 and the new line
                // would overwrite existing text.
                isfs.Seek(0, SeekOrigin.End);
                using (StreamWriter log = new StreamWriter(isfs))
                {
                    log.WriteLine(s);
                    log.Close();
                }
                isfs.Close();
            }
        }

        public static IEnumerable<string> GetLogLines(int maxLines = 100)
        {
            const string logFileName = "log.txt";
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            if (!isf.FileExists(logFileName))
                return new List<string>();

            List<string> lines = new List<string>();
            using (IsolatedStorageFileStream isfs = isf.OpenFile(logFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                using (StreamReader log = new StreamReader(isfs))
                {
                    while (!log.EndOfStream)
                    {
                        lines.Add(log.ReadLine());
                    }
                    log.Close();
                }
                isfs.Close();
            }
            lines.Reverse();
            return lines.Take(maxLines);
        }
    }
}
