using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Smartphone.App.Android.Business.Tasks.Printing;

namespace Smartphone.App.Android.Views
{
    /// <summary>
    /// Shows a value as a barcode across the whole view
    /// </summary>
    public class BarcodeControl : View
    {
        private string _barcode;

        protected BarcodeControl(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BarcodeControl(Context context) : base(context)
        {
        }

        public string Barcode
        {
            get => _barcode;
            set
            {
                _barcode = value;
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            BarcodeDrawingHelper.DrawBarcode(canvas, _barcode, Width, Height, new Point(0, 0));
        }
    }
}
