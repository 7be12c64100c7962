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

            // "^FNC3" stands for Code 128's FNC3 function character, written as ZXing's escape character for it
            using (var bitmap = writer.Write(barcode.Replace("^FNC3", "\u00f3")))
            {
                canvas.DrawBitmap(bitmap, null, new Rect(position.X, position.Y, position.X + width, position.Y + height), null);
            }
        }
    }
}
