/*
 * Turns print operations into ControlRender steps that draw text, images, barcodes and signatures
 * onto an Android canvas. Each step carries the height it takes up. The class holds static layout
 * state: page width, left margin, the running vertical offset and the end x of the last text.
 * Callers set this state before enumerating DrawOp, then advance CurrentOffsetY as they render.
 * Because that state is shared and mutable, one page must be fully laid out and drawn before the
 * next begins. ConvertToPixels maps millimetres to pixels at 96 per inch for the page width.
 */
using Android.Content;
using Android.Graphics;
using Microsoft.AppCenter.Crashes;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Printing;
using System;
using System.Linq;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    /// <summary>
    /// Main printing helper class containig all printing functions
    /// </summary>
    public static class PrinterHelper
    {
        /// <summary>
        /// The margin left .
        /// </summary>
        public static int MarginLeft = 0;

        /// <summary>
        /// The current offset y .
        /// </summary>
        public static int CurrentOffsetY = 0;

        /// <summary>
        /// The end of previous xpos .
        /// </summary>
        public static int EndOfPreviousXpos = 0;

        /// <summary>
        /// The page width .
        /// </summary>
        public static int PageWidth = 0;

        /// <summary>
        /// This is the size in points before DrawString doubles it, so unsized text is drawn at 48.
        /// New lines and signatures also use it as their height.
        /// </summary>
        public static readonly float DefaultFontSize = 24;

        /// <summary>
        /// Callers use this both as the starting vertical offset and as extra bitmap height, which
        /// keeps a blank band at the top.
        /// </summary>
        public static readonly int DefaultVerticalMargin = 50;

        /// <summary>
        /// Printer currently connected.
        /// </summary>
        public static BluetoothModel Printer;

        /// <summary>
        /// Draws the print operation.
        /// </summary>
        /// <param name="op">The operation.</param>
        /// <returns>Collection of <see cref="ControlRender"/></returns>
        public static System.Collections.Generic.IEnumerable<ControlRender> DrawOp(IPrintOperation op)
        {

            // This check is separate from the chain below. A string operation matches none of the
            // later types, so it yields only its text renders.
            if (op is PrintStringOperation)
            {
                foreach (var str in DrawString(op as PrintStringOperation))
                {
                    yield return str;
                }
            }
            if (op is PrintWhitespaceOperation)
            {
                var pwo = op as PrintWhitespaceOperation;
                // Whitespace draws nothing; it only advances the vertical offset by its height.
                yield return new ControlRender((int)pwo.Height);
            }
            else if (op is PrintNewLineOperation)
            {
                // A new line is an empty render one default font size tall (24).
                yield return new ControlRender((int)DefaultFontSize);
            }
            else if (op is PrintSignatureOperation)
            {
                var psgo = op as PrintSignatureOperation;
                yield return DrawSignature(psgo.SignaturePoints);
            }
            else if (op is PrintImageOperation)
            {
                yield return DrawImage(op as PrintImageOperation);
            }
            else if (op is PrintBarcodeOperation)
            {
                yield return DrawBarcode(op as PrintBarcodeOperation);
            }
        }

        /// <summary>
        /// Convert milimeters to 1/96 of an inch.
        /// </summary>
        /// <param name="milmeters">Milimeters in integer.</param>
        /// <returns>Pixels in integer.</returns>
        public static int ConvertToPixels(int milmeters)
        {
            // Millimetres become centimetres, then pixels at 96 per inch. For example, 102 mm
            // gives 10.2 × 96 / 2.54 = 385.5, which truncates to 385.
            return (int)(milmeters / 10.0 * 96 / 2.54);
        }

        public static int ConvertToPixels(float milmeters)
        {
            return (int)(milmeters / 10f * 96f / 2.54);
        }


        #region Step: Command writting methods

        /// <summary>
        /// Prints the white space.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="pwo">The PWO.</param>
        private static void PrintWhiteSpace(Command command, PrintWhitespaceOperation pwo)
        {
            // The height is cast to a byte, so only its low 8 bits reach the feed command.
            command.Feed((byte)pwo.Height);
        }

        /// <summary>
        /// Prints the string.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="printStringOperation">The print string operation.</param>
        private static void PrintString(Command command, PrintStringOperation printStringOperation)
        {
            command.WriteText(printStringOperation.Text, Justification.Left, FormatOptions.None);
        }


        private static System.Collections.Generic.IEnumerable<ControlRender> DrawString(PrintStringOperation entity)
        {
            // A given font size is truncated to an integer before doubling; for example, 10.7
            // becomes 10 and then 20.
            var currentFontSize = entity.FontSize.HasValue ? (int)entity.FontSize.Value : DefaultFontSize;
            currentFontSize = (int)(currentFontSize * 2);

            var textPaint = new Paint
            {
                TextSize = currentFontSize,
                Color = Color.Black
            };
            int xPos = MarginLeft;
            // This is the usable text width, with the margin taken off both sides. It is also the
            // anchor x for right-aligned text.
            var maxString = PageWidth - MarginLeft * 2;

            var printString = entity.Text;
            var actualTextlength = textPaint.MeasureText(entity.Text);

            // Same-line text continues from where the previous text ended; centering or right
            // alignment overrides it.
            if (entity.SameLine && !entity.Center && !entity.Right)
            {
                xPos = EndOfPreviousXpos;
            }
            else if (entity.Center)
            {
                textPaint.TextAlign = Paint.Align.Center;
                xPos = PageWidth / 2;
            }
            else if (entity.Right)
            {
                textPaint.TextAlign = Paint.Align.Right;
                xPos = maxString;
            }

            // Saved so the next same-line string starts after this one. For wrapped text it is
            // updated again per emitted line.
            EndOfPreviousXpos = xPos + (int)actualTextlength;

            // Text is split on CRLF only when the whole string is too wide; narrower text with
            // CRLF is drawn as one line.
            if (actualTextlength > maxString)
            {
                var lines = printString.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                foreach (string s in lines)
                {
                    var subString = s;
                    //First, we go character by character from the right to see if they fit on this line
                    var charPosition = subString.Length;
                    actualTextlength = textPaint.MeasureText(subString);
                    // Each pass looks for the last space at or before charPosition, then measures
                    // the prefix up to and including that space. If the prefix is still too wide,
                    // it steps back one character and searches for an earlier space. If it fits,
                    // the prefix becomes its own line and the search restarts on the remainder.
                    while (actualTextlength > maxString)
                    {
                        //Iterate character by character untill we reach a space
                        while (charPosition > 0 && subString[charPosition - 1] != ' ')
                            charPosition--;
                        //This is our current line to be printed
                        var aLineText = subString;
                        // With no space left to break at, the loop stops and the remainder is
                        // emitted below as one line, even if it is wider than the page.
                        if (charPosition == 0)
                            break;
                        else
                        {
                            //Remove all text after charPosition
                            aLineText = aLineText.Substring(0, charPosition);
                            //Until now we calculated the length of the string without black spaces on the left, check for it before printing
                            if (textPaint.MeasureText(aLineText) > maxString)
                            {
                                charPosition--;
                                continue;
                            }
                            else
                            {
                                //Remove text we will print already
                                subString = subString.Remove(0, charPosition);
                                charPosition = subString.Length;
                                actualTextlength = textPaint.MeasureText(subString);
                                EndOfPreviousXpos = xPos + (int)actualTextlength;
                                // Each wrapped line becomes its own render without SameLine, so
                                // each one moves down by the doubled font size. aLineText is
                                // declared inside the loop, so every lambda keeps its own line
                                // text.
                                yield return new ControlRender((canvas, yoffset) => canvas.DrawText(aLineText, xPos, yoffset, textPaint), (int)currentFontSize);
                            }
                        }
                    }
                    //If original string reached maximum length or more, print what is left
                    yield return new ControlRender((canvas, yoffset) => canvas.DrawText(subString, xPos, yoffset, textPaint), (int)currentFontSize);
                }
            }
            else
            {
                // Only unwrapped text passes SameLine through, so it alone can share the previous
                // render's vertical offset.
                yield return new ControlRender((canvas, yoffset) => canvas.DrawText(printString, xPos, yoffset, textPaint), (int)currentFontSize, entity.SameLine);
            }
        }

        private static ControlRender DrawBarcode(PrintBarcodeOperation entity)
        {
            var left = MarginLeft;
            var density = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            // The 30-pixel inset applies on both sides. With PageWidth 770 and no margin, left is
            // 30, the barcode is 710 wide and 142 tall (20%).
            left = (int)(left * density) + 30;
            var barcodeWidth = PageWidth - 2 * left;
            var height = (int)(barcodeWidth * 0.2);

            // The top-left point is one barcode height above the offset, so the bottom edge sits
            // on the current line.
            return new ControlRender((canvas, yoffset) => BarcodeDrawingHelper.DrawBarcode(canvas, entity.Barcode, barcodeWidth, height, new Point(MarginLeft, yoffset - height)), height);
        }

        private static ControlRender DrawSignature(string signature)
        {
            var scale = 0.5f;
            // The float sum 77.5 + 24 = 101.5 is truncated to 101 where it is used as an int. That
            // is the signature space plus a font-height gap.
            var height = (int)(155 * scale) + DefaultFontSize; //Point height * scale
            return new ControlRender((canvas, yOffset) =>
            {
                // Points are scaled by half and shifted so the drawing starts one render height
                // above the current offset.
                var path = RenderExistingPoints(signature, MarginLeft, yOffset - (int)height, scale);

                var paint = new Paint
                {
                    Color = Color.Black,
                    StrokeWidth = 1
                };
                paint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(path, paint);
            }, (int)height);
        }

        private static Path RenderExistingPoints(string points, int xOffset, int yOffset, float scale)
        {
            var path = new Path();

            var paths = UI.Widget.SignatureView.SplitToPaths(points);
            foreach (var p in paths)
            {
                for (int i = 0; i < p.Length; i++)
                {
                    var point = p[i];
                    var nextPoint = new PointF((float)(point.X * scale) + xOffset, (float)(point.Y * scale) + yOffset);
                    // Each stroke starts with a move and ends with a straight line. A point in
                    // between curves using the previous point as the control and the midpoint to
                    // the current point as the end, which smooths the stroke. A one-point stroke
                    // gives only a move.
                    if (i == 0)
                        path.MoveTo(nextPoint.X, nextPoint.Y);
                    else if (i == p.Length - 1)
                        path.LineTo(nextPoint.X, nextPoint.Y);
                    else
                    {
                        var pPoint = p[i - 1];
                        var previousPoint = new PointF(pPoint.X * scale + xOffset, pPoint.Y * scale + yOffset);
                        path.QuadTo(previousPoint.X, previousPoint.Y, (nextPoint.X + previousPoint.X) / 2, (nextPoint.Y + previousPoint.Y) / 2);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// DOes print image
        /// </summary>
        /// <param name="entity">Image print operation.</param>
        private static ControlRender DrawImage(PrintImageOperation entity)
        {
            Bitmap bitmap = null;

            if (entity.ResourceName != null)
            {
                global::Android.Content.Res.Resources resources = global::Android.App.Application.Context.Resources;
                // The extension is stripped because drawable identifiers have none. A lowercase
                // name is tried next if the exact name is not found.
                var imageName = entity.ResourceName.Replace(".png", "");
                int resourceId = resources.GetIdentifier(imageName, "drawable", global::Android.App.Application.Context.PackageName);
                if (resourceId == 0)
                {
                    resourceId = resources.GetIdentifier(imageName.ToLower(), "drawable", global::Android.App.Application.Context.PackageName);
                }
                bitmap = BitmapFactory.DecodeResource(resources, resourceId);
            }
            else
            {
                // Image bytes are fetched by blocking on the task, so the caller waits until the
                // image is loaded.
                var imageBytes = ImageHelpers.GetImage(entity.ImageConfig).Result;
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            if (bitmap != null)
            {
                var paint = new Paint();
                paint.AntiAlias = true;
                float height = bitmap.Height;
                float width = bitmap.Width;
                // An image wider than the usable width is scaled to fit, keeping its aspect ratio.
                // For example, 1000×500 on a 770-wide page gives a scale of 0.77 and a size of
                // 770×385. MaxHeight is only checked when no width scaling happened.
                if (width > (PageWidth - MarginLeft))
                {
                    var scale = (float)((float)PageWidth - MarginLeft) / (float)bitmap.Width;
                    var factor = width / height;
                    height = bitmap.Height * scale;
                    width = height * factor;
                }
                else if (entity.MaxHeight.HasValue)
                {
                    if ((int)height > entity.MaxHeight.Value)
                    {
                        var factor = width / height;
                        height = entity.MaxHeight.Value;
                        width = height * factor;
                    }
                }

                // The image is centred on the full page width, ignoring MarginLeft.
                int xPos = (PageWidth - (int)width) / 2;

                Bitmap img = Bitmap.CreateScaledBitmap(bitmap, (int)width, (int)height, false);
                return new ControlRender((canvas, yOffset) => canvas.DrawBitmap(img, xPos, yOffset - (int)height, paint), (int)height);
            }

            // If no bitmap could be loaded, a zero-height render is returned and the layout is
            // unchanged.
            return new ControlRender(0);
        }

        #endregion
    }
}
