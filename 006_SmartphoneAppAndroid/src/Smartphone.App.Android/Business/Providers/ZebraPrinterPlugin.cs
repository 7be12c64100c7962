/*
 * Prints to a Bluetooth printer through the LinkOS plugin library, either by drawing print
 * operations into one bitmap or by writing raw command strings. GenerateDocument turns each
 * operation into rows of known height through DrawOp, sizes a white bitmap to their total, and
 * draws the rows top to bottom while advancing the shared offset in PrinterHelper. It then hands
 * the bitmap to PrintBitmap. The address, language, connection, printer and the per-address
 * connection cache are static, so every instance shares them and Init works with whatever the last
 * constructor set. PrintBitmap checks the printer status first and closes the connection
 * afterwards unless continuous printing is on.
 */
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Android.Graphics;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Printing;
using Smartphone.App.Android.UI.Widget;
using Smartphone.App.Android.Business.Providers;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public class ZebraPrinterPlugin
    {
        /// <summary>
        /// Used twice: as the starting y offset, and as extra height added to the bitmap.
        /// </summary>
        protected static readonly int DefaultVerticalMargin = 50;
        /// <summary>
        /// Open connections keyed by Bluetooth address, shared by all instances, so Init can reuse
        /// a connection instead of building a new one.
        /// </summary>
        private static Dictionary<string, IConnection> _connections = new Dictionary<string, IConnection>();

        private static string _bluetoothAddress;
        private static PrinterLanguage _printerLanguage;
        public static IZebraPrinter Printer { get; set; }
        public static IConnection Connection { get; set; }
        public static bool ContinuousPrint { get; set; }
        public static List<string> StoredFileNamesOnPrinter { get; set; }

        /// <summary>
        /// The constructor writes static fields. A second instance with another address redirects
        /// Init and printing for every instance.
        /// </summary>
        public ZebraPrinterPlugin(string bluetoothAddress, PrinterLanguage printerLanguage, bool continuousPrint = false)
        {
            _bluetoothAddress = bluetoothAddress;
            _printerLanguage = printerLanguage;
            ContinuousPrint = continuousPrint;
        }

        public virtual async Task GenerateDocument(PageOptions pageOptions, IEnumerable<IPrintOperation> operations)
        {
            // Below API level 19 nothing is rendered or printed.
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 19) return;

            // For example, a page width of 400 gives a bitmap 800 wide and a left margin of 40, so
            // text and barcodes get 800 - 2 * 40 = 720 of usable width.
            PrinterHelper.PageWidth = pageOptions.Width * 2;
            PrinterHelper.CurrentOffsetY = DefaultVerticalMargin;
            PrinterHelper.MarginLeft = pageOptions.Width / 10;

            // The rows are materialised once, so each deferred draw closure and its height are
            // fixed before the bitmap is sized.
            var operationsController = operations.SelectMany(op => DrawOp(op)).ToArray();

            // Rows marked SameLine still add their height here, so the bitmap can be taller than
            // the drawn content.
            var totalHeight = operationsController.Sum(ro => ro.Height) + DefaultVerticalMargin;

            using (var bitmap = Bitmap.CreateBitmap(PrinterHelper.PageWidth, totalHeight, Bitmap.Config.Argb8888))
            {
                using (var canvas = new Canvas(bitmap))
                {
                    canvas.DrawColor(Color.White);

                    foreach (var operationRenderer in operationsController)
                    {
                        // The offset is moved down before drawing, so each row receives its bottom
                        // edge. Text uses it as the baseline, and images and barcodes subtract
                        // their height to find their top.
                        if (!operationRenderer.SameLine)
                            PrinterHelper.CurrentOffsetY += operationRenderer.Height;

                        operationRenderer.Render(canvas, PrinterHelper.CurrentOffsetY);
                    }
                }

                // The bitmap stays alive until printing completes because the await sits inside
                // the using block.
                await PrintBitmap(bitmap);
            }
        }

        public virtual async Task<bool> PrintFormattedDocument(string formatFileName, string fileContent, string[] formatVariables, bool saveOnPrinter)
        {
            return false;
        }

        /// <summary>
        /// Returns true once a printer instance is obtained on an open connection. Any exception is
        /// reported to the user and the log, and false is returned.
        /// </summary>
        public static async Task<bool> Init()
        {
            // A cached connection for this address is reused; hadConnection records whether one
            // was found, for the cleanup in the catch block.
            var hadConnection = _connections.TryGetValue(_bluetoothAddress, out var connection);
            Connection = connection;

            try
            {
                // First use of an address: the connection is built from a "BT:" prefix plus the
                // address, cached, and given read timeouts.
                if (Connection == null)
                {
                    Connection = ConnectionBuilder.Current.Build($"BT:{_bluetoothAddress}");
                    _connections.Add(_bluetoothAddress, Connection);

                    Connection.MaxTimeoutForRead = 5000;
                    Connection.TimeToWaitForMoreData = 1000;

                    // The empty list marks the file names as not yet fetched, which triggers the
                    // retrieval below.
                    StoredFileNamesOnPrinter = new List<string>();
                }
                // A cached connection may have been closed by PrintBitmap, so it is reopened here.
                if(Connection.IsConnected == false)
                {
                    Connection.Open();
                }

                // For LINE_PRINT the factory is left to pick the language from the connection; any
                // other language is passed explicitly.
                Printer = _printerLanguage == PrinterLanguage.LINE_PRINT
                    ? ZebraPrinterFactory.Current.GetInstance(Connection)
                    : ZebraPrinterFactory.Current.GetInstance(_printerLanguage, Connection);

                // File names are fetched only while the list exists and is empty. If the retrieval
                // returns null, the list stays null and is never fetched again.
                if (StoredFileNamesOnPrinter != null && StoredFileNamesOnPrinter.Any() == false)
                    StoredFileNamesOnPrinter = Printer.RetrieveFileNames(new[] { "ZPL" })?.ToList();

                return true;
            }
            catch (Exception ex)
            {
                // Dropping a cached connection that failed makes the next Init build a fresh one.
                if (hadConnection)
                {
                    _connections.Remove(_bluetoothAddress);
                }

                ServiceRegistry.RequestInstance<INotificationService>()?.ShowMessage(LocaleHelper.GetMessage(AppMessages.PrinterFailedToOpenMessage));

                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, $"Failed to initialise printer: {ex.Message}");

                return false;
            }
        }

        /// <summary>
        /// Closing only happens when a connection exists and reports itself connected. False is
        /// returned only when Close throws.
        /// </summary>
        public static async Task<bool> Close()
        {
            try
            {
                if (Connection?.IsConnected == true)
                {
                    Connection.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, $"Failed to close printer: {ex.Message}");

                return false;
            }
        }

        /// <summary>
        /// Reads the current status once. When the printer is not ready, it shows the most specific
        /// message from GetStatusErrorMessage, or a generic one when that returns null, logs the
        /// status and returns false.
        /// </summary>
        protected bool CheckPrinterStatus()
        {
            var status = Printer.CurrentStatus;
            if (status.IsReadyToPrint == false)
            {
                var msg = GetStatusErrorMessage() ?? new DynamicControlMessage { Message = "Printer not ready with Unknown status", Caption = "Error" };

                ServiceRegistry.RequestInstance<INotificationService>()?.ShowMessage(msg);
                ServiceRegistry.RequestInstance<ILoggingHandler>()?.LogMessage(LoggingLevel.Info, $"The printer is not ready. Status: {status}");

                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends three separate ZPL formats: one downloads the PNG data as object JobStuff, one
        /// prints it, and one deletes stored PNG objects. The binary argument must already hold
        /// "byteCount,,hex" as built by PrintBitmap.
        /// </summary>
        public async Task PrintPngBytes (string binary, int size)
        {
            // The label length is the image height plus 100, so a 600-dot-high image prints with
            // ^LL700.
            int height = 100 + size;
            string zplBmpCmd = "^XA~DYE:JobStuff,P,P," + binary + "^XZ";
            Connection.Write(Encoding.ASCII.GetBytes(zplBmpCmd));
            string zplPrintCmd = "^XA^LL" + height + "^IME:JobStuff.PNG^FS" + "^XZ";
            Connection.Write(Encoding.ASCII.GetBytes(zplPrintCmd));
            // The housekeeping format is sent right after the print format, without waiting for
            // the print to finish.
            string zplHousekeepingCmd = "^XA^LL30^IDR:*.PNG^XZ";
            Connection.Write(Encoding.ASCII.GetBytes(zplHousekeepingCmd));
        }
        
        /// <summary>
        /// When the status check fails nothing is sent, but the connection is still closed below
        /// unless ContinuousPrint is set.
        /// </summary>
        public async Task PrintBitmap(Bitmap bmp)
        {
            if (CheckPrinterStatus())
            {
                // https://developer.zebra.com/blog/zebra-android-sdks-code-samples-xamarinforms
                if (_printerLanguage == PrinterLanguage.ZPL)
                {
                    // For ZPL the library prints the bitmap at its full size from the top-left
                    // corner.
                    Printer.PrintImage((Java.Lang.Object)bmp, 0, 0, bmp.Width, bmp.Height, false);
                }
                else
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The other language path builds the ZPL download string by hand from the
                        // PNG-encoded bitmap.
                        bmp.Compress(Bitmap.CompressFormat.Png, 20, ms);
                        var arr = ms.ToArray();
                        byte[] zplBmpCmd = arr;

                        // Each byte becomes two hex digits without separators, so bytes 0x89 0x50
                        // give "8950". The count is the number of raw PNG bytes, not the number of
                        // hex characters.
                        string asHex = BitConverter.ToString(arr).Replace("-", string.Empty);
                        string byteCountOfBitmapData = zplBmpCmd.Length.ToString();
                        string prefix = byteCountOfBitmapData + ",," + asHex;

                        await this.PrintPngBytes(prefix, bmp.Height);
                    }
                }
            }
            // Closing here forces the next print to reopen the connection through Init.
            if (ContinuousPrint == false)
                Connection?.Close();
        }


        /// <summary>
        /// Asks the printer for its command languages and returns true when the answer contains
        /// "zpl". If it does not, the method switches the printer to ZPL and asks again.
        /// </summary>
        protected static bool CheckPrinterLanguage(IConnection connection)
        {
            // The query goes out as a UTF-8 command string, and the raw reply is decoded as UTF-8
            // for the substring checks.
            byte[] configLabel = connection.SendAndWaitForResponse(GetBytes("! U1 getvar \"device.languages\"\r\n"), 500, 100, null);
            string s = Encoding.UTF8.GetString(configLabel, 0, configLabel.Length);

            // "line_print" is tested first, so a reply listing both languages still goes through
            // the set-and-verify path. The user sees the language error, and the code then
            // continues to the ZPL switch.
            if (s.Contains("line_print"))
            {
                ServiceRegistry.RequestInstance<INotificationService>()?.ShowMessage(LocaleHelper.GetMessage(AppMessages.PrinterLanguageErrorMessage));
            }
            else if (s.Contains("zpl"))
            {
                return true;
            }

            /*Set the printer control language to ZPL */
            connection.Write(GetBytes("! U1 setvar \"device.languages\" \"zpl\"\r\n"));
            // A second query confirms the change. A reply still lacking "zpl" shows the not-set
            // message and returns false.
            configLabel = connection.SendAndWaitForResponse(GetBytes("! U1 getvar \"device.languages\"\r\n"), 500, 100, null);
            s = Encoding.UTF8.GetString(configLabel, 0, configLabel.Length);

            if (!s.Contains("zpl"))
            {
                ServiceRegistry.RequestInstance<INotificationService>()?.ShowMessage(LocaleHelper.GetMessage(AppMessages.PrinterLanguageNotSetErrorMessage));
                return false;
            }

            return true;
        }

        protected static byte[] GetBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Checks the conditions in a fixed order and returns the message for the first one that
        /// matches, so a cold head wins over paper out when both are true. It returns null when
        /// none match.
        /// </summary>
        private DynamicControlMessage GetStatusErrorMessage()
        {

            var status = Printer.CurrentStatus;
            if (status.IsHeadCold)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterHeadColdMessage);
            }

            if (status.IsHeadTooHot)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterHeadTooHotMessage);
            }

            if (status.IsHeadOpen)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterHeadOpenMessage);
            }

            if (status.IsPaperOut)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterPaperOutMessage);
            }

            if (status.IsPartialFormatInProgress)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterPartialFormatInProgressMessage);
            }

            if (status.IsPaused)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterPausedMessage);
            }

            if (status.IsReceiveBufferFull)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterReceiveBufferFullMessage);
            }

            if (status.IsRibbonOut)
            {
                return LocaleHelper.GetMessage(AppMessages.PrinterRibbonOutMessage);
            }

            return null;
        }

        #region Helpers for rendering the Page

        /// <summary>
        /// Maps one operation to zero or more rows. A string can yield several wrapped lines, and
        /// an unrecognised operation yields none.
        /// </summary>
        public IEnumerable<ControlRender> DrawOp(IPrintOperation op)
        {
            if (op is PrintStringOperation)
            {
                foreach (var row in DrawString((op as PrintStringOperation)))
                    yield return row;
            }

            // Whitespace and new lines produce rows built from a height alone, with no drawing
            // action, so they only push later rows down.
            if (op is PrintWhitespaceOperation)
            {
                var whitespaceOp = (op as PrintWhitespaceOperation);
                yield return new ControlRender((int)whitespaceOp.Height);
            }
            else if (op is PrintNewLineOperation)
            {
                yield return new ControlRender((int)PrinterHelper.DefaultFontSize);
            }
            else if (op is PrintSignatureOperation)
            {
                var signatureOp = (op as PrintSignatureOperation);
                yield return DrawSignature(signatureOp.SignaturePoints);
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

        private ControlRender DrawBarcode(PrintBarcodeOperation entity)
        {
            // The barcode is sized from the page: for a page width of 800 and a margin of 40, it
            // is 160 high and 720 wide.
            var height = (int)(PrinterHelper.PageWidth * 0.2);
            var width = PrinterHelper.PageWidth - (2 * PrinterHelper.MarginLeft);

            return new ControlRender((canvas, yoffset) =>
            {
                var point = new Point(PrinterHelper.MarginLeft, yoffset - height);
                BarcodeDrawingHelper.DrawBarcode(canvas, entity.Barcode, width, height, point);
            }, height);
        }

        /// <summary>
        /// Builds one row per printed line, each as tall as the font size. Lines are drawn from the
        /// left margin, or centred on the page middle when Center is set.
        /// </summary>
        private IEnumerable<ControlRender> DrawString(PrintStringOperation entity)
        {
            var currentFontSize = (int)PrinterHelper.DefaultFontSize;

            if (entity.FontSize.HasValue)
            {
                // An explicit font size is doubled to match the doubled page width.
                currentFontSize = (int)entity.FontSize.Value * 2;
            }

            var textPaint = new Paint()
            {
                TextSize = currentFontSize,
                Color = Color.Black,
            };

            var xPos = PrinterHelper.MarginLeft;
            var maxString = PrinterHelper.PageWidth - (PrinterHelper.MarginLeft * 2);
            
            var printString = entity.Text;

            if (entity.Center)
            {
                textPaint.TextAlign = Paint.Align.Center;
                xPos = PrinterHelper.PageWidth / 2;
            }

            var actualTextlength = textPaint.MeasureText(entity.Text);

            // Wrapping only starts when the whole text is too wide. Shorter text, including text
            // with "\r\n" in it, is drawn as a single row.
            if (actualTextlength > maxString)
            {
                // Explicit line breaks are honoured first, and each resulting line is wrapped on
                // its own.
                string[] stringArray = printString.Split(new[] { "\r\n" }, StringSplitOptions.None);

                foreach (var stringLine in stringArray)
                {
                    var charPosition = stringLine.Length;
                    var currentLine = stringLine;

                    actualTextlength = textPaint.MeasureText(currentLine);

                    while (actualTextlength > maxString)
                    {
                        // Scans backwards to just after the nearest space. For "aaa bbb ccc" that
                        // cut falls before "ccc", giving the candidate line "aaa bbb " with its
                        // trailing space.
                        while (charPosition > 0 && currentLine[charPosition - 1] != ' ')
                        {

                            charPosition--;
                        }
                        var aLineText = currentLine;
                        // If no space is found, the loop gives up, and the remaining text is drawn
                        // as one row even if it is too wide.
                        if (charPosition != 0)
                        {
                            aLineText = aLineText.Substring(0, charPosition);
                            // If the candidate is still too wide, the cut moves one character left
                            // and the scan looks for the previous space.
                            if (textPaint.MeasureText(aLineText) > maxString)
                            {
                                charPosition--;
                                continue;
                            }
                            // The emitted part is removed, and the remainder is measured again to
                            // decide whether more wrapping is needed.
                            currentLine = currentLine.Remove(0, charPosition);
                            actualTextlength = textPaint.MeasureText(currentLine);
                            yield return new ControlRender((canvas, yoffset) =>
                            {
                                canvas.DrawText(aLineText, xPos, yoffset, textPaint);
                            }, currentFontSize);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Whatever is left of each line after wrapping becomes its final row.
                    yield return new ControlRender((canvas, yoffset) =>
                    {
                        canvas.DrawText(currentLine, xPos, yoffset, textPaint);
                    }, currentFontSize);
                }
            }
            else
            {
                yield return new ControlRender((canvas, yoffset) =>
                {
                    canvas.DrawText(printString, xPos, yoffset, textPaint);
                }, currentFontSize);
            }
        }

        /// <summary>
        /// Loads the image from a drawable resource or from the image configuration. It scales the
        /// image to fit, centres it horizontally, and returns a zero-height row when no bitmap
        /// could be obtained.
        /// </summary>
        private ControlRender DrawImage(PrintImageOperation entity)
        {
            Bitmap resultingImage = null;

            if (entity.ResourceName != null)
            {
                var resources = global::Android.App.Application.Context.Resources;
                // The resource lookup drops ".png" and tries the name as given, then in lower
                // case, because a failed lookup returns an id of 0.
                var nameWithoutExtension = entity.ResourceName.Replace(".png", "");

                var resourceID = resources.GetIdentifier(nameWithoutExtension, "drawable", global::Android.App.Application.Context.PackageName);
                if (resourceID == 0)
                {
                    resourceID = resources.GetIdentifier(nameWithoutExtension.ToLower(), "drawable", global::Android.App.Application.Context.PackageName);
                }

                resultingImage = BitmapFactory.DecodeResource(resources, resourceID);
            }
            else
            {
                // This call waits synchronously for the image bytes; a null or empty result leaves
                // the image unset.
                var byteArray = ImageHelpers.GetImage(entity.ImageConfig).Result;

                if (byteArray != null && byteArray.Length > 0)
                    resultingImage = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length);
            }

            if (resultingImage != null)
            {
                var paint = new Paint() { AntiAlias = true };

                var height = (float)resultingImage.Height;
                var width = (float)resultingImage.Width;

                // Images wider than the page minus one margin are scaled down with their aspect
                // ratio kept. For example, on an 800-wide page a 1520×400 image gets scaling 0.5
                // and becomes about 760×200.
                if (width > PrinterHelper.PageWidth - PrinterHelper.MarginLeft)
                {
                    var scaling = (float)(PrinterHelper.PageWidth - PrinterHelper.MarginLeft) / (float)resultingImage.Width;

                    var ratio = width / height;
                    height = resultingImage.Height * scaling;
                    width = height * ratio;
                }
                else if (entity.MaxHeight.HasValue)
                {

                    // MaxHeight is applied only when no width scaling happened; it caps the height
                    // and keeps the ratio.
                    if ((int)height > entity.MaxHeight.Value)
                    {
                        var ratio = width / height;
                        height = entity.MaxHeight.Value;
                        width = height * ratio;
                    }
                }

                // For a 760-wide image on an 800-wide page, xPos is (800 - 760) / 2 = 20.
                var xPos = (PrinterHelper.PageWidth - (int)width) / 2;
                var img = Bitmap.CreateScaledBitmap(resultingImage, (int)width, (int)height, false);

                return new ControlRender((canvas, yOffset) =>
                {
                    canvas.DrawBitmap(img, xPos, yOffset - (int)height, paint);
                }, (int)height);
            }
            // A missing image contributes no height and draws nothing.
            return new ControlRender(0);
        }

        /// <summary>
        /// Draws the stored signature points at half scale, starting at the left margin. The row
        /// height is 77 plus the default font size, because (int)(155 × 0.5) = 77.
        /// </summary>
        private ControlRender DrawSignature(string signature)
        {
            var scale = 0.5f;

            var height = (int)(155f * scale) + (int)PrinterHelper.DefaultFontSize;

            return new ControlRender((canvas, yOffset) =>
            {
                // The path is built at draw time, once the row's bottom offset is known, with its
                // top placed one row height above that offset.
                var path = RenderExistingPoints(signature, PrinterHelper.MarginLeft, yOffset - height, scale);

                var paint = new Paint()
                {
                    Color = Color.Black,
                    StrokeWidth = 1,
                };
                paint.SetStyle(Paint.Style.Stroke);

                canvas.DrawPath(path, paint);
            }, height);
        }

        /// <summary>
        /// Turns the stored point string into one path. Each stroke from SignatureView.SplitToPaths
        /// starts with MoveTo, its middle points become quadratic curves, and its last point ends
        /// with a straight LineTo.
        /// </summary>
        private static global::Android.Graphics.Path RenderExistingPoints(string points, int xOffset, int yOffset, float scale)
        {
            var drawPath = new global::Android.Graphics.Path();

            var allPaths = SignatureView.SplitToPaths(points);

            foreach (var path in allPaths)
            {
                for (var i = 0; i < path.Length; i++)
                {
                    var drawPoint = path[i];
                    // Every point is scaled first and then shifted by the offsets, so a point at
                    // (100, 40) with scale 0.5 and offsets (40, 300) lands at (90, 320).
                    var startPoint = new PointF((drawPoint.X * scale) + xOffset, (drawPoint.Y * scale) + yOffset);
                    if (i == 0)
                    {
                        drawPath.MoveTo(startPoint.X, startPoint.Y);
                    }
                    else if (i == path.Length - 1)
                    {
                        drawPath.LineTo(startPoint.X, startPoint.Y);
                    }
                    else
                    {
                        var prevPoint = path[i - 1];
                        var prevX = prevPoint.X * scale + xOffset;
                        var prevY = prevPoint.Y * scale + yOffset;

                        // The previous point serves as the control point, and the curve ends
                        // halfway between it and the current point, which smooths the corners of
                        // the captured stroke.
                        drawPath.QuadTo(prevX, prevY, (startPoint.X + prevX) / 2, (startPoint.Y + prevY) / 2);
                    }
                }
            }

            return drawPath;
        }

        #endregion
    }
}
