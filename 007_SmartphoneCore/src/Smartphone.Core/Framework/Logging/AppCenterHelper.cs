using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.DAL;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Smartphone.Core.Framework.Logging
{
    public static class AppCenterHelper
    {
        /// <summary>
        /// Generates a crash log to be sent to App Centre to accompany a crash report.
        /// In this instance, the method simply grabs the user details and places them in a text file to be uploaded to App Centre.
        /// </summary>
        /// <param name="report">Report generated from crash</param>
        /// <returns></returns>
        public static IEnumerable<ErrorAttachmentLog> GetErrorAttachments(ErrorReport report)
        {
            // Always exactly one text attachment, named username.txt.
            return new ErrorAttachmentLog[] { ErrorAttachmentLog.AttachmentWithText(GetUserDetails(), "username.txt") };
        }

        /// <summary>
        /// If, for whatever reason, the storage provider doesn't exist,
        /// return a message to let users know of the issue.
        /// Otherwise return the stored details of the users, without passwords.
        /// </summary>
        /// <returns>User details or message to let user know of the missing storage provider</returns>
        public static string GetUserDetails()
        {
            // If no provider is returned, the attachment holds this message instead of user
            // details.
            var storageProvider = ServiceRegistry.RequireService<IStorageProvider>();
            if (storageProvider == null)
                return "Storage provider does not exist";

            // Get the credentials for the user
            var userDetailsFiles = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "*_UserDetails", SearchOption.TopDirectoryOnly);

            var fileOutput = string.Empty;
            // With no matching files, an empty string is returned.
            if (userDetailsFiles.Length > 0)
            {
                foreach (var ud in userDetailsFiles)
                {
                    // Only the file name goes to the storage provider, not the full path found in
                    // MyDocuments.
                    var contents = storageProvider.ReadFile(Path.GetFileName(ud));
                    // Contents must parse as JSON. Only top-level properties are kept, and any
                    // name containing Password or RememberMe (case-sensitive) is left out.
                    foreach (var c in JToken.Parse(contents).Children())
                    {
                        var prop = c as JProperty;
                        if (prop != null && !prop.Name.Contains("Password") && !prop.Name.Contains("RememberMe"))
                            fileOutput += prop.ToString();
                    }
                    // Properties from one file run together with no separator, and each file ends
                    // with a newline.
                    fileOutput += System.Environment.NewLine;
                }
            }

            return fileOutput;
        }
    }
}
