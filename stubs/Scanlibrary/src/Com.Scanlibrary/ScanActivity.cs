// Stand-in for Com.Scanlibrary.ScanActivity (Scanlibrary): the document-scan activity; the host runner plays it and returns the scanned page's URI as the result data.
using System;
using Android.Runtime;

namespace Com.Scanlibrary
{
    public partial class ScanActivity : Android.App.Activity
    {
        public ScanActivity()
        {
        }

        protected ScanActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
