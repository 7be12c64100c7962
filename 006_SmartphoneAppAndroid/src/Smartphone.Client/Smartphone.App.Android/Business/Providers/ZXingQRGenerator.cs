/*
 * Renders a string as a QR code and returns it as PNG bytes. ZXing draws a 600 by 600 bitmap,
 * which is compressed into a memory stream, and the stream's buffer is returned; any exception
 * yields null instead.
 */
using System;
using System.IO;

using ZXing;
using Smartphone.Core.Framework.BarcodeParsing;
using Android.Graphics;
using Matrix = Android.Graphics.Matrix;

namespace Smartphone.App.Android.Business.Providers
{
    public class ZXingQRGenerator : IQRGenerator
    {
        public byte[] Generate(string data, int size)
        {
            try
            {
                ZXing.Mobile.BarcodeWriter writer = new ZXing.Mobile.BarcodeWriter();
                writer.Format = BarcodeFormat.QR_CODE;
                writer.Options = new ZXing.Common.EncodingOptions
                {
                    Height = 600,
                    Width = 600
                };

                var barcode = writer.Write(data);

                var ms = new MemoryStream();
                barcode.Compress(Bitmap.CompressFormat.Png, 100, ms);
                ms.Position = 0;
             
                var bytes = ms.GetBuffer();

                // Disposing the stream does not invalidate the array already taken from it, and
                // disposing the bitmap releases its native memory here.
                ms.Dispose();
                barcode.Dispose();

                return bytes;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

    }
}
