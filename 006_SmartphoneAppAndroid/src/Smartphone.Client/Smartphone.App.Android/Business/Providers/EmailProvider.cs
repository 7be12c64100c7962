/*
 * Shares log files through whichever email app the user picks. The named attachments, relative to
 * the app's external Documents folder, are zipped into one archive named after the current date.
 * That archive is exposed through a FileProvider content URI and attached to a send-multiple
 * intent together with the body text. The chooser is started on the current activity, and the
 * method returns true without waiting for the send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using AndroidX.Core.Content;
using Java.IO;
using Java.Lang;
using Java.Util;
using Java.Util.Zip;
using Smartphone.Core.Framework;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using IOException = Java.IO.IOException;
using Uri = Android.Net.Uri;

namespace Smartphone.App.Android.Business.Providers
{
    public class EmailProvider : IEmailProvider
    {
        #region IEmailProvider implementation

        public async Task<bool> SendEmail(string recipient, string subject, string body, List<string> attachments)
        {
            var intent = new Intent(Intent.ActionSendMultiple);
            intent.SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new[] { recipient });
            intent.PutExtra(Intent.ExtraSubject, subject);

            var directory = Application.Context.GetExternalFilesDir(Environment.DirectoryDocuments).AbsolutePath;
            var attachDirectory = string.Format("Logs_{0:yyyyMMdd}_.zip", DateTime.Now);

            var fullPath = System.IO.Path.Combine(directory, attachDirectory);
            // Calls on the same day produce the same name, so a leftover archive is deleted first.
            if (System.IO.File.Exists(fullPath))
            {
                System.IO.File.Delete(fullPath);
            }

            // attachments must not be null; when it is empty, no archive is written and no stream
            // is attached.
            if (attachments.Any())
            {
                using (var fileStream = new System.IO.FileStream(fullPath, FileMode.OpenOrCreate))
                {
                    using (var zipOutputStream = new ZipOutputStream(fileStream))
                    {
                        foreach (string item in attachments)
                        {
                            global::Android.Util.Log.Info("Attachment", item);
                            // Each name is read relative to the Documents folder and is also used
                            // as the entry name inside the zip, so a missing file throws out of
                            // the method.
                            byte[] contents = System.IO.File.ReadAllBytes(System.IO.Path.Combine(directory, item));
                            if (contents.Length > 0)
                            {
                                ZipEntry entry = new ZipEntry(item);
                                entry.Size = contents.Length;
                                zipOutputStream.PutNextEntry(entry);
                                zipOutputStream.Write(contents);
                                zipOutputStream.CloseEntry();

                            }
                            else
                            {
                                // A zero-length file gets no entry, and the body gains a line
                                // saying so, which is why body is read only after the loop.
                                body += $"\n - {item} was not attached as the log is empty";
                            }
                        }

                        zipOutputStream.Close();
                    }
                    fileStream.Close();
                }
            }

            var text = new Java.Lang.String(body);
            var textlist = new List<string>();
            textlist.Add(body);
            intent.PutStringArrayListExtra(Intent.ExtraText, textlist);
            intent.PutExtra(Intent.ExtraText, text);

            if (attachments.Any())
            {
                // The authority is the package name plus .provider, and it must match a
                // FileProvider declared in the manifest, or this call throws.
                Uri uri = FileProvider.GetUriForFile(Application.Context, Application.Context.ApplicationContext.PackageName + ".provider", new Java.IO.File(fullPath));

                List<IParcelable> uriList = new List<IParcelable>();
                uriList.Add(uri);
                intent.PutParcelableArrayListExtra(Intent.ExtraStream, uriList);
            }

            ApplicationState.Instance.CurrentActivity.StartActivity(Intent.CreateChooser(intent, "Share with"));

            return true;
        }

        #endregion
    }
}
