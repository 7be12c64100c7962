/*
 * Produces JPEG bytes for a photo, taken either from a file or from a content URI, and hands them
 * to a TaskCompletionSource. As an Android AsyncTask, RunInBackground decodes, rotates and scales
 * the image off the UI thread. OnPostExecute then compresses the result, completes the task, and
 * optionally deletes the source. For a file source on API levels below 29, it first sweeps the
 * shared image store for entries missing from a known set of names. It keeps the largest copy in
 * the target file and removes the rest. EXIF orientation is read to choose a rotation angle, and
 * Glide performs the rotation and resize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using AndroidX.ExifInterface.Media;
using Bumptech.Glide;
using Bumptech.Glide.Load;
using Bumptech.Glide.Load.Engine;
using Java.IO;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.App.Android.Business.Util;

namespace Smartphone.App.Android.Business.Tasks
{
    public class BitmapDecodeTask : AsyncTask<string, Java.Lang.Void, Bitmap>
    {
        /// <summary>
        /// Display names of media-store images that should be left alone during the cleanup sweep;
        /// set only by the file constructor.
        /// </summary>
        private readonly HashSet<string> _existingPhotos;
        private Java.IO.File _photoFile;
        private global::Android.Net.Uri _fileUri;
        private PhotoSettings _desiredDimensions;

        /// <summary>
        /// Held weakly, so the result is delivered only while the awaiting side still keeps the
        /// source alive.
        /// </summary>
        private WeakReference<TaskCompletionSource<byte[]>> _taskCompletionSource;
        private bool _deletePhoto;

        /// <summary>
        /// File variant: the photo is read from photoFile, and on API levels below 29 the media
        /// store is swept against existingPhotos. The URI is kept only for reference.
        /// </summary>
        public BitmapDecodeTask(Java.IO.File photoFile, global::Android.Net.Uri photoUri, PhotoSettings photosettings, TaskCompletionSource<byte[]> taskSource, HashSet<string> existingPhotos, bool deletePhoto)
        {
            _photoFile = photoFile;
            _fileUri = photoUri;
            _desiredDimensions = photosettings;
            _existingPhotos = existingPhotos;
            _taskCompletionSource = new WeakReference<TaskCompletionSource<byte[]>>(taskSource);
            _deletePhoto = deletePhoto;
        }

        /// <summary>
        /// URI variant: the image is read through the content resolver. _photoFile and
        /// _existingPhotos stay null, so the cleanup sweep is never run.
        /// </summary>
        public BitmapDecodeTask(global::Android.Net.Uri fileUri, PhotoSettings photosettings, TaskCompletionSource<byte[]> taskSource, bool deletePhoto)
        {
            _fileUri = fileUri;
            _desiredDimensions = photosettings;
            _taskCompletionSource = new WeakReference<TaskCompletionSource<byte[]>>(taskSource);
            _deletePhoto = deletePhoto;
        }

        protected override Bitmap RunInBackground(params string[] @params)
        {
            // The sweep needs _existingPhotos, which is set only together with _photoFile.
            if (_photoFile != null && (int)Build.VERSION.SdkInt < 29) CleanupAndMergePhotos();

            // A file path takes precedence over the URI. The stream is disposed once ResizeImage
            // has copied it.
            using (var stream = _photoFile != null ? System.IO.File.OpenRead(_photoFile.AbsolutePath) : GetStreamFromUri(_fileUri))
            {
                return ResizeImage(stream, _desiredDimensions);
            }
        }

        /// <summary>
        /// Runs on the UI thread with the bitmap from RunInBackground. A null bitmap completes the
        /// task with null bytes.
        /// </summary>
        protected override void OnPostExecute(Bitmap photo)
        {
            try
            {
                byte[] imagedata = null;
                try
                {
                    if (photo != null)
                        using (var ms = new MemoryStream())
                        {
                            // Example: a decoded bitmap becomes JPEG bytes at quality 90.
                            photo.Compress(Bitmap.CompressFormat.Jpeg, 90, ms);
                            imagedata = ms.ToArray();
                        }
                }
                finally
                {
                    // The result is set in finally, so the awaiter receives null even if
                    // compression throws.
                    _taskCompletionSource.TryGetTarget(out var taskSource);
                    taskSource?.SetResult(imagedata);
                }

                // Deletion happens after the result is delivered; failures here only reach
                // ExceptionHandler.
                if (_deletePhoto)
                {
                    if (_photoFile != null)
                    {
                        if (System.IO.File.Exists(_photoFile.AbsolutePath))
                            System.IO.File.Delete(_photoFile.AbsolutePath);
                    }
                    else if (_fileUri != null)
                    {
                        // If the URI path names an existing file, that file is removed directly.
                        // Otherwise, on API level 29 and below, the delete goes through the
                        // content resolver.
                        var path = _fileUri.Path;
                        if (System.IO.File.Exists(path))
                            System.IO.File.Delete(path);
                        else if ((int)Build.VERSION.SdkInt <= 29)
                            Application.Context.ContentResolver?.Delete(_fileUri, null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ProcessException(ex);
            }
        }

        /// <summary>
        /// Returns null for a null stream or on any exception. With settings, the longer side is
        /// fitted to the larger of Dimension1 and Dimension2; without them, the image keeps its
        /// size. Glide's Get blocks until decoding finishes, so this must run off the UI thread, as
        /// RunInBackground does.
        /// </summary>
        public Bitmap ResizeImage(Stream imageStream, PhotoSettings desiredDimensions)
        {
            if (imageStream == null) return null;
            try
            {
                using (var ms = new MemoryStream())
                {
                    // The copy lets the data be read three times: for bounds, for EXIF, and as the
                    // byte array handed to Glide.
                    imageStream.CopyTo(ms);
                    ms.Seek(0, SeekOrigin.Begin);

                    // InJustDecodeBounds fills OutWidth and OutHeight without allocating pixels.
                    var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                    BitmapFactory.DecodeStream(ms, null, options);

                    ms.Seek(0, SeekOrigin.Begin);
                    // Rewinding is required because the bounds decode left the stream at its end.
                    var degree = CalculateTransform(ms);

                    var width = options.OutWidth;
                    var height = options.OutHeight;

                    if (desiredDimensions != null)
                    {
                        // Example: Dimension1 1200 and Dimension2 1600 give 1600.
                        var dimension = desiredDimensions.Dimension1 >= desiredDimensions.Dimension2
                            ? desiredDimensions.Dimension1
                            : desiredDimensions.Dimension2;

                        int w;
                        int h;

                        // Example with dimension 1600: a 4000x3000 image with degree 0 gives w
                        // 1600, h 1200. With degree 90 it gives h 1600, w 1200, because the
                        // rotated result stands 3000 wide by 4000 high. A 3000x4000 image gives w
                        // 1200, h 1600 either way.
                        if (height > width)
                        {
                            var ratio = (double)width / height;

                            if (IsPortrait(degree))
                            {
                                w = (int)(dimension * ratio);
                                h = dimension;
                            }
                            else
                            {
                                h = dimension;
                                w = (int)(dimension * ratio);
                            }
                        }
                        else
                        {
                            var ratio = (double)height / width;

                            if (IsPortrait(degree))
                            {
                                h = dimension;
                                w = (int)(dimension * ratio);
                            }
                            else
                            {
                                w = dimension;
                                h = (int)(dimension * ratio);
                            }
                        }

                        if (degree != 0)
                        {
                            // Caches are skipped so each capture is decoded afresh from these
                            // bytes.
                            using var fBmp = Glide.With(Application.Context)
                                .AsBitmap()
                                .Load(ms.ToArray())
                                .Transform(new RotateTransformation(degree))
                                .SetDiskCacheStrategy(DiskCacheStrategy.None)
                                .SkipMemoryCache(true)
                                .Submit(w, h);

                            return fBmp.Get() as Bitmap;
                        }

                        using var sBmp = Glide.With(Application.Context)
                            .AsBitmap()
                            .Load(ms.ToArray())
                            .SetDiskCacheStrategy(DiskCacheStrategy.None)
                            .SkipMemoryCache(true)
                            .Submit(w, h);

                        return sBmp.Get() as Bitmap;
                    }

                    // Without settings, Submit() requests the image at its original size.
                    if (degree != 0)
                    {
                        using var bmp = Glide.With(Application.Context)
                            .AsBitmap()
                            .Load(ms.ToArray())
                            .Transform(new RotateTransformation(degree))
                            .SetDiskCacheStrategy(DiskCacheStrategy.None)
                            .SkipMemoryCache(true)
                            .Submit();

                        return bmp.Get() as Bitmap;
                    }

                    using var sBmp0 = Glide.With(Application.Context)
                        .AsBitmap()
                        .Load(ms.ToArray())
                        .SetDiskCacheStrategy(DiskCacheStrategy.None)
                        .SkipMemoryCache(true)
                        .Submit();

                    return sBmp0.Get() as Bitmap;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ProcessException(ex);
                return null;
            }
        }

        /// <summary>
        /// Walks every image in the external media store whose display name is not in
        /// _existingPhotos. If such a file is larger than _photoFile, it is copied over _photoFile.
        /// The file is then deleted, and its media-store row is always removed.
        /// UnauthorizedAccessException ends the sweep silently.
        /// </summary>
        private void CleanupAndMergePhotos()
        {
            try
            {
                string[] projection =
                {
                    global::Android.Provider.MediaStore.Images.Media.InterfaceConsts.DisplayName,
                    global::Android.Provider.MediaStore.Images.Media.InterfaceConsts.Size,
                    global::Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data,
                    global::Android.Provider.MediaStore.Images.Media.InterfaceConsts.Id
                };

                var resolver = Application.Context.ContentResolver;
                var uri = ExternalContentUri;
                if (uri != null)
                {
                    // Cursor columns follow the projection order: 0 display name, 1 size, 2 file
                    // path, 3 id.
                    var detectedFilesCursor = resolver.Query(uri, projection, null, null, null);

                    var loggingHandler = ServiceRegistry.RequestService<ILoggingHandler>();

                    if (detectedFilesCursor != null && detectedFilesCursor.MoveToFirst())
                    {
                        do
                        {
                            if (!_existingPhotos.Contains(detectedFilesCursor.GetString(0)))
                            {
                                var addedPhoto = new FileInfo(detectedFilesCursor.GetString(2));
                                if (addedPhoto.Exists)
                                {
                                    // Sizes are compared in bytes; the larger copy wins.
                                    if (addedPhoto.Length > _photoFile.Length())
                                    {
                                        using (var inputStream = new FileStream(addedPhoto.FullName, FileMode.Open))
                                        using (var outputStream = new FileStream(_photoFile.AbsolutePath, FileMode.Create))
                                        {
                                            inputStream.CopyTo(outputStream);
                                            outputStream.Close();
                                            inputStream.Close();
                                        }
                                    }

                                    addedPhoto.Delete();
                                    loggingHandler?.LogMessage(LoggingLevel.Debug, "A same photo was found in media storage as well. we deleted it.");
                                }

                                // The row is removed even when its file no longer exists on disk.
                                resolver.Delete(uri, "_id=" + detectedFilesCursor.GetString(3), null);
                            }
                        } while (detectedFilesCursor.MoveToNext());

                        detectedFilesCursor.Close();
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Maps the EXIF orientation tag to a rotation in degrees: 0, 180, 90 or -90. Example: tag
        /// value 6 (Rotate90) gives 90, and 8 (Rotate270) gives -90. Mirrored orientations map to
        /// the angle of their paired rotation; the mirroring itself is not applied. A missing tag
        /// or an unreadable stream gives 0.
        /// </summary>
        public int CalculateTransform(Stream imageStream)
        {
            var degree = 0;
            try
            {
                var exif = new ExifInterface(imageStream);
                // A missing tag yields the default Undefinded, which maps to 0.
                var orientation = (ExifOrientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)ExifOrientation.Undefinded);
                switch (orientation)
                {
                    case ExifOrientation.Undefinded:
                    case ExifOrientation.Normal:
                        degree = 0;
                        break;
                    case ExifOrientation.FlipHorizontal:
                        degree = 0;
                        break;
                    case ExifOrientation.Rotate180:
                        degree = 180;
                        break;
                    case ExifOrientation.FlipVertical:
                        degree = 180;
                        break;
                    case ExifOrientation.OperationTranspose:
                        degree = 90;
                        break;
                    case ExifOrientation.Rotate90:
                        degree = 90;
                        break;
                    case ExifOrientation.OperationTransverse:
                        degree = -90;
                        break;
                    case ExifOrientation.Rotate270:
                        degree = -90;
                        break;
                }
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Debug("Fluid.Android",
                    "Error reading image exif data, no rotation will be performed. Error: " + ex.Message);
            }

            return degree;
        }

        /// <summary>
        /// A quarter turn swaps width and height, so ResizeImage treats these angles as portrait.
        /// </summary>
        private bool IsPortrait(int degree)
        {
            return degree == 90 || degree == -90;
        }

        private static readonly global::Android.Net.Uri ExternalContentUri = MediaStore.Images.Media.ExternalContentUri;

        /// <summary>
        /// Opens the content URI through the application's content resolver.
        /// </summary>
        private Stream GetStreamFromUri(global::Android.Net.Uri contentUri)
        {
            return Application.Context.ContentResolver.OpenInputStream(contentUri);
        }

        /// <summary>
        /// Numeric values match the EXIF orientation tag values read in CalculateTransform.
        /// </summary>
        private enum ExifOrientation
        {
            Undefinded = 0,
            Normal = 1,
            FlipHorizontal = 2,
            Rotate180 = 3,
            FlipVertical = 4,
            OperationTranspose = 5,
            Rotate90 = 6,
            OperationTransverse = 7,
            Rotate270 = 8,
        }
    }
}
