// Stand-in for Com.Scanlibrary.ScanActivity (Scanlibrary): the document-scan activity; the host runner plays its camera and it returns the scanned page's URI in its "scannedResult" extra.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Com.Scanlibrary
{
    public partial class ScanActivity : Android.App.Activity
    {
        /// <summary>The extra of the result that holds the scanned page's URI.</summary>
        public const string ScannedResult = "scannedResult";

        public ScanActivity()
        {
        }

        protected ScanActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = "Scan a document";
        }

        /// <summary>Host input: the page before the camera (an image file). It is kept as the scan of the page in the app's pictures folder, and the activity returns it.</summary>
        public void Scan(string imageFile)
        {
            var page = new Java.IO.File(GetExternalFilesDir(Android.OS.Environment.DirectoryPictures), $"scan_{DateTime.Now:yyyyMMdd_HHmmssfff}{System.IO.Path.GetExtension(imageFile)}");
            System.IO.File.Copy(imageFile, page.AbsolutePath, true);
            SetResult(Android.App.Result.Ok, new Intent().PutExtra(ScannedResult, Android.Net.Uri.Parse("file://" + page.AbsolutePath)));
            Finish();
        }
    }
}
