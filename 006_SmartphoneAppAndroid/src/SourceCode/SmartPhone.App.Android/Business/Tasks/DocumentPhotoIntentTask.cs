/*
 * Builds the intent for ScanActivity and turns the URI it returns into JPEG bytes on
 * CompletionTask. A non-null URI is passed to BitmapDecodeTask with deletion enabled, so the
 * scanned file is removed after decoding. A null URI completes the task with null at once. Without
 * settings, both dimensions default to ScaledPhotoHeight.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Com.Scanlibrary;
using Smartphone.App.Android.Business.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Uri = Android.Net.Uri;

namespace Smartphone.App.Android.Business.Tasks
{
    public class DocumentPhotoIntentTask
    {
        private readonly Intent _intent;
        private readonly TaskCompletionSource<byte[]> _completionSource;
        private readonly PhotoSettings _photoSettings;

        public DocumentPhotoIntentTask(Context context, PhotoSettings photoSettings)
        {
            _photoSettings = photoSettings ?? new PhotoSettings()
            {
                Dimension1 = Core.Settings.AppSettings.ScaledPhotoHeight,
                Dimension2 = Core.Settings.AppSettings.ScaledPhotoHeight
            };

            _completionSource = new TaskCompletionSource<byte[]>();

            _intent = new Intent(context, typeof(ScanActivity));
        }

        public Task<byte[]> CompletionTask => _completionSource.Task;

        public Intent GetIntent()
        {
            // Each call sets the same extra on the same intent, so repeated calls overwrite it
            // rather than add to it.
            _intent.PutExtra("selectContent", (int)UploadTypes.AllFiles);

            return _intent;
        }

        public void SetResult(Uri uri)
        {
            if (uri != null)
                new BitmapDecodeTask(uri, _photoSettings, _completionSource, true).Execute();
            else
                _completionSource.TrySetResult(null);
        }
    }
}
