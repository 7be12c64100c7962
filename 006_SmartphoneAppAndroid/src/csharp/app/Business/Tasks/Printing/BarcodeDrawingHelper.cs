using Android.Graphics;
using ZXing;
using ZXing.Common;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public static class BarcodeDrawingHelper
    {
        /// <summary>
        /// Draws a value as a Code 128 barcode filling the given size, its top left corner at the given position
        /// </summary>
        public static void DrawBarcode(Canvas canvas, string barcode, int width, int height, Point position)
        {
            if (string.IsNullOrEmpty(barcode) || width <= 0 || height <= 0)
            {
                return;
            }

            var writer = new ZXing.Mobile.BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 0,
                    PureBarcode = true
                }
            };

            using (var bitmap = writer.Write(barcode))
            {
                canvas.DrawBitmap(bitmap, null, new Rect(position.X, position.Y, position.X + width, position.Y + height), null);
            }
        }
    }
}
