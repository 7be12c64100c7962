/*
 * Launches the system camera to capture a photo into a file shared through a FileProvider, and
 * exposes the resulting bytes as a Task. A caller first calls TryCreateIntent to build the intent
 * and target file, starts that intent, then passes the activity result to SetResult. On success,
 * the file, its URI, the settings, the completion source, the existing gallery names and the
 * delete flag go to BitmapDecodeTask. On cancel, the task completes with null and the file is
 * removed. Its completion source can complete only once, so one instance serves a single capture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Framework.Logging;
using AndroidX.Core.Content;
using AndroidX.ExifInterface.Media;
using File = Java.IO.File;
using Environment = Android.OS.Environment;
using Point = Android.Graphics.Point;
using Size = System.Drawing.Size;
using Uri = Android.Net.Uri;
using Smartphone.Core.Settings;

namespace Smartphone.App.Android.Business.Tasks
{
    public class PhotoIntentTask
    {
        private static readonly Uri ExternalContentUri = MediaStore.Images.Media.ExternalContentUri;
        /// <summary>
        /// Display names of images already in MediaStore before the capture. They are gathered only
        /// below API 29 and handed to the decoder.
        /// </summary>
        private readonly HashSet<string> _existingPhotos;
        private readonly Intent _intent;
        private readonly TaskCompletionSource<byte[]> _taskCompletionSource;
        private File _photoFile;
        private Uri _photoUri;
        private PhotoSettings _photoSettings;
        /// <summary>
        /// True only when the file got a generated temporary name. The flag is forwarded to the
        /// decoder.
        /// </summary>
        private bool _deleteTempFile;

        public PhotoIntentTask(PhotoSettings photoSettings)
        {
            // Without settings, both dimensions fall back to AppSettings.ScaledPhotoHeight.
            _photoSettings = photoSettings ?? new PhotoSettings
            {
                Dimension1 = AppSettings.ScaledPhotoHeight,
                Dimension2 = AppSettings.ScaledPhotoHeight
            };
            _existingPhotos = new HashSet<string>();
            _intent = new Intent(MediaStore.ActionImageCapture);
            // These flags let the camera app read and write the content URI placed in the intent.
            _intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            _taskCompletionSource = new TaskCompletionSource<byte[]>();
        }

        public Task<byte[]> CompletionTask => _taskCompletionSource.Task;

        /// <summary>
        /// Returns null when no activity can handle image capture. Otherwise the target file and
        /// its URI are set up before the intent is returned.
        /// </summary>
        public Intent TryCreateIntent(Activity activity, string fileName = null, IPropertyGenerator fileNameGenerator = null, string generatedExtension = null)
        {
            var pm = activity.PackageManager;
            if (_intent.ResolveActivity(pm) != null)
            {
                _photoFile = CreateTempImageFile(fileName, fileNameGenerator, null);
                // The authority is the package name plus ".provider", which has to match a
                // FileProvider declared by the app.
                _photoUri = FileProvider.GetUriForFile(activity, $"{activity.ApplicationContext.PackageName}.provider", _photoFile);
                _intent.PutExtra(MediaStore.ExtraOutput, _photoUri);
                // On API 21 and below, the URI is also attached as ClipData so the grant flags
                // apply to it.
                if ((int)Build.VERSION.SdkInt <= 21)
                {
                    _intent.ClipData = ClipData.NewRawUri("", _photoUri);
                }

                // Below API 29, the gallery names are captured before the camera runs.
                if ((int)Build.VERSION.SdkInt < 29)
                {
                    SetExistingPhotos();
                }

                return _intent;
            }

            return null;
        }

        public void SetResult(Result result)
        {
            if (result == Result.Ok)
            {
                var decoder = new BitmapDecodeTask(_photoFile, _photoUri, _photoSettings, _taskCompletionSource, _existingPhotos, _deleteTempFile);
                decoder.Execute();
            }
            else
            {
                // Completes the task with null before touching the file, so awaiters resume even
                // if deletion throws. Deletion errors are only reported.
                _taskCompletionSource.TrySetResult(null);
                try
                {
                    if (_photoFile != null && System.IO.File.Exists(_photoFile.AbsolutePath))
                        System.IO.File.Delete(_photoFile.AbsolutePath);
                }
                catch (Exception e)
                {
                    ExceptionHandler.ProcessException(e);
                }
            }
        }

        /// <summary>
        /// A non-null generator value overrides fileName. With the name "Invoice42" and no
        /// extension, the result names Invoice42.jpg in the app's external Documents directory; the
        /// File object only names that path. Without a name, a temp file is created in Pictures,
        /// prefixed ".JPEG_" plus today's date, and marked for deletion.
        /// </summary>
        private File CreateTempImageFile(string fileName = null, IPropertyGenerator fileNameGenerator = null, string generatedExtension = null)
        {
            if (fileNameGenerator != null)
            {
                var value = fileNameGenerator.GetValue(EvaluationContext.Default());
                if (value != null)
                {
                    fileName = value.ToString();
                }
            }

            if (string.IsNullOrEmpty(fileName))
            {
                _deleteTempFile = true;
                string imageFileName = String.Format(".JPEG_{0:yyyyMMdd}_", DateTime.Now);
                File storageDir = global::Android.App.Application.Context
                    .GetExternalFilesDir(Environment.DirectoryPictures);
                return File.CreateTempFile(imageFileName,
                    string.IsNullOrEmpty(generatedExtension) ? ".jpg" : generatedExtension, storageDir);
            }

            File storageDir2 = global::Android.App.Application.Context
                .GetExternalFilesDir(Environment.DirectoryDocuments);

            return new File(storageDir2,
                fileName + (string.IsNullOrEmpty(generatedExtension) ? ".jpg" : generatedExtension));
        }

        /// <summary>
        /// Rebuilds _existingPhotos from the display names of images in external MediaStore. A null
        /// or empty cursor leaves the set empty.
        /// </summary>
        private void SetExistingPhotos()
        {
            var filter = new[] { "_display_name" };
            var resolver = global::Android.App.Application.Context.ContentResolver;

            _existingPhotos.Clear();

            if (ExternalContentUri != null)
            {
                var cursor = resolver.Query(ExternalContentUri, filter, null, null, null);
                if (cursor?.MoveToFirst() == true)
                {
                    do
                    {
                        _existingPhotos.Add(cursor.GetString(0));
                    } while (cursor.MoveToNext());

                    cursor.Close();
                }
            }
        }
    }
}
