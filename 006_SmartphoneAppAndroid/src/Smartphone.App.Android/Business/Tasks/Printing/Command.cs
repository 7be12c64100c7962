/*
 * Builds a byte buffer of printer commands in memory. The constructor and WriteImage put ESC @
 * (0x1B 0x40) at the start and after each image. The write methods only append, so commands come
 * out in the order they are called, and GetBytes hands back a copy of everything written so far.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    /// <summary>
    /// https://github.com/receipt-print-hq/escpos-buffer/blob/master/src/buffer/index.ts
    /// </summary>
    public class Command
    {
        private List<byte> _buffer = new List<byte>();

        public Command()
        {
            _buffer.Add((byte)0x1B);
            _buffer.Add((byte)0x40);
        }

        public void WriteImage(Bitmap image)
        {
            var width = image.Width;
            // The width is split into low and high bytes: a width of 600 gives 88 and 2, because 2
            // × 256 + 88 = 600.
            int nLowCount = (width % 256);
            int nHighCount = (width / 256);

            _buffer.AddRange(new byte[] { 0x1B, 0x4C }); // esc L
            var command = new byte[] { 0x1B, 0x57, 0x00, 0x00, 0x00, 0x00, (byte)nLowCount, (byte)nHighCount, (byte)(image.Height > 0xFF ? 0xFF : image.Height), 0x00 };
            _buffer.AddRange(command);

            // The image is sent in bands of at most 255 rows, so a height of 600 gives 3 bands of
            // 255, 255 and 90 rows.
            int allImagesCount = (int)Math.Ceiling((double)image.Height / 0xFF);
            for (int nImage = 0; nImage < allImagesCount; nImage++)
            {
                _buffer.AddRange(new byte[] { 0x18 }); // can
                // Despite its name, nHeightByte holds width / 8, the number of bytes in each row.
                var nHeightByte = (byte)(width / 8);
                var nHeightFrag = (byte)(image.Height - 0xFF * nImage > 0xFF ? 0xFF : image.Height - 0xFF * nImage);
                // Only a band shorter than 255 rows repeats the window command, this time with its
                // own height.
                if (nHeightFrag < 0xFF)
                {
                    command = new byte[] { 0x1B, 0x57, 0x00, 0x00, 0x00, 0x00, (byte)nLowCount, (byte)nHighCount, nHeightFrag, 0x00 };
                    _buffer.AddRange(command);
                }
                _buffer.AddRange(new byte[] { 0x1B, 0x58, 0x34, nHeightByte, nHeightFrag });

                for (int h = 0; h < 0xFF && h + 0xFF * nImage < image.Height; h++)
                {
                    var bytesArray = new byte[width / 8];
                    // Each row packs 8 pixels per byte, leftmost pixel in the top bit, and a pixel
                    // with brightness below 0.5 becomes 1. Only width / 8 bytes are written, so a
                    // width of 605 sends 75 bytes covering the first 600 pixels.
                    for (int n = 0; n < width / 8; n++)
                    {
                        byte packedByte = 0;
                        for (int bit = 0; bit < 8; bit++)
                        {
                            byte pixelValue = 0;
                            var byteIndex = n * 8 + bit;
                            if (byteIndex < width)
                            {
                                var pixelInt = image.GetPixel(byteIndex, 0xFF * nImage + h);
                                var pixel = new Color(pixelInt);
                                pixelValue = pixel.GetBrightness() < 0.5 ? (byte)1 : (byte)0;
                            }
                            packedByte |= (byte)(pixelValue << 7 - bit);
                        }
                        bytesArray[n] = packedByte;
                    }
                    _buffer.AddRange(bytesArray);
                }
                // The form-feed sequence is written between bands but not after the last one.
                if (nImage + 1 < allImagesCount)
                {
                    _buffer.AddRange(new byte[] { 0x1B, 0x0C }); // esc + form feed
                }
            }

            _buffer.Add((byte)0x1B);
            _buffer.Add((byte)0x40);
        }

        public void WriteText(String text, Justification pos = Justification.Left, FormatOptions options = FormatOptions.None)
        {
            // This overload writes the format and justification commands only for non-default
            // values. It encodes text as UTF-8 and ends it with a line feed.
            if (options != FormatOptions.None)
                _buffer.AddRange(new byte[] { 0x1B, 0x21, (byte)options});
            
            if (pos != Justification.Left)
                _buffer.AddRange(new byte[] { 0x1B, 0x61, (byte)pos });
            
            var msg = Encoding.UTF8.GetBytes(text);
            _buffer.AddRange(msg);
            _buffer.Add((byte)0x0A);
        }

        public void WriteText(String text, Language lan, CodePage codePage, Justification pos = Justification.Left, FormatOptions options = FormatOptions.None)
        {
            // This overload always writes all three settings, encodes with the given code page
            // number, and adds no line feed.
            _buffer.AddRange(new byte[] { 0x1B, 0x21, (byte)options });
            _buffer.AddRange(new byte[] { 0x1B, 0x61, (byte)pos });
            _buffer.AddRange(new byte[] { 0x1B, 0x74, (byte)lan });

            var data = Encoding.GetEncoding((int)codePage).GetBytes(text);

            _buffer.AddRange(data);
        }
        
        public void Feed(byte lineCount)
        {
            // The line count is appended as a single raw byte after 0x1B 0x4A.
            _buffer.AddRange(new byte[] { 0x1B, 0x4A });
            _buffer.Add(lineCount);
        }

        public void NewLine()
        {
            _buffer.AddRange(new byte[] { 0x1B, 0x0A });
        }

        public byte[] GetBytes()
        {
            // ToArray copies the buffer, so later writes do not change arrays already returned.
            return _buffer.ToArray();
        }
    }
}
