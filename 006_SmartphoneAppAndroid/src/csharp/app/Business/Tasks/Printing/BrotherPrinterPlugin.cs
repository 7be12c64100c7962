/*
 * Renders a list of print operations into a single white bitmap and sends it to a Brother
 * RJ-4250WB printer over Bluetooth. Print first sets the shared page state in PrinterHelper
 * (width, left margin, starting vertical offset). It then turns each operation into height-tagged
 * render steps and sizes the bitmap from their summed heights. Finally it draws the steps top to
 * bottom, opens a driver channel to the stored address, prints the image on 102 mm roll paper and
 * closes the channel. Channel or print errors are logged and give false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Com.Brother.Sdk.Lmprinter;
using Com.Brother.Sdk.Lmprinter.Setting;
using Smartphone.App.Android.Business.Providers;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Printing;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public class BrotherPrinterPlugin
    {
        private IBluetoothProvider _provider;
        private BluetoothDevice _device;
        private Stream _stream;
        private string _address;

        /// <summary>
        /// Paper width in millimetres. It sets both the pixel width of the rendered page and the
        /// roll paper size sent to the driver, so the two always match.
        /// </summary>
        private int _paperSize = 102;

        public BrotherPrinterPlugin(IBluetoothProvider provider, string address)
        {
            _provider = provider;

            _address = address;
        }

        /// <summary>
        /// Takes the provider's current Bluetooth printer and its stream. It returns false when
        /// there is no current printer device, and the stream is then left unset.
        /// </summary>
        public async Task<bool> Init()
        {
            _device = _provider.GetCurrentDevice(DeviceType.BluetoothPrinter);
            if (_device != null)
            {
                _stream = _provider.GetStream(DeviceType.BluetoothPrinter);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Main print method. Executes string, image and barcode operation printing.
        /// </summary>
        /// <param name="operations">Print operations collection.</param>
        /// <returns>Success state.</returns>
        public async Task<bool> Print(PageOptions pageOptions, IEnumerable<IPrintOperation> operations)
        {
            //Set page witdh
            pageOptions.Width = PrinterHelper.ConvertToPixels(_paperSize);
            // With the 102 mm paper, ConvertToPixels gives 385 at 96 per inch; a display density
            // of 2.0 then makes PageWidth 770 device pixels.
            var density = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            PrinterHelper.PageWidth = (int)(pageOptions.Width * density);
            PrinterHelper.MarginLeft = 0;
            // The renders read these static PrinterHelper fields, so they must be set before the
            // operations are drawn below.
            PrinterHelper.CurrentOffsetY = PrinterHelper.DefaultVerticalMargin;

            // ToArray runs DrawOp's lazy iterators here, while PageWidth and MarginLeft hold the
            // values just set; string wrapping and alignment are fixed at this point.
            var controlRenders = operations.SelectMany(PrinterHelper.DrawOp).ToArray();
            // The extra margin matches the starting offset, so the last render's bottom edge still
            // falls inside the bitmap.
            var bitmapHeight = controlRenders.Sum(ro => ro.Height) + PrinterHelper.DefaultVerticalMargin;

            using (Bitmap bitmap = Bitmap.CreateBitmap(PrinterHelper.PageWidth, bitmapHeight, Bitmap.Config.Argb8888))
            {
                using (Canvas canvas = new Canvas(bitmap))
                {
                    canvas.DrawColor(global::Android.Graphics.Color.White);
                    foreach (var render in controlRenders)
                    {
                        // The offset moves down by a render's height before it draws, so text
                        // baselines and image bottoms land at the new offset; same-line renders
                        // reuse the previous line's offset.
                        if (!render.SameLine)
                            PrinterHelper.CurrentOffsetY += render.Height;
                        render.Render(canvas, PrinterHelper.CurrentOffsetY);
                    }
                }

                PrinterDriverGenerateResult result =
                    PrinterDriverGenerator.OpenChannel(Channel.NewBluetoothChannel(
                        this._address, global::Android.Bluetooth.BluetoothAdapter.DefaultAdapter));
                // If the channel does not open, the method logs the error code and returns false
                // without printing.
                if (!result.Error.Code.Equals(OpenChannelError.ErrorCode.NoError))
                {
                    ServiceRegistry.RequestService<ILoggingHandler>()?
                        .LogMessage(Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Error, $"Failed to open printer channel - error code: {result.Error.Code}");
                    return false;
                }

                PrinterDriver printerDriver = result.Driver;
                // The printer model is fixed here; the paper size comes from _paperSize and the
                // margins are given in millimetres.
                RJPrintSettings printSettings = new RJPrintSettings(PrinterModel.Rj4250wb);
                printSettings.CustomPaperSize = Com.Brother.Sdk.Lmprinter.Setting.CustomPaperSize.NewRollPaperSize(_paperSize,
                                  new CustomPaperSize.Margins(0, 5, 0, 0), CustomPaperSize.Unit.Mm);
                // The driver is given the app's external Documents directory as its working path.
                printSettings.WorkPath = global::Android.App.Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath;
                PrintError printError = printerDriver.PrintImage(bitmap, printSettings);

                if (printError.Code != PrintError.ErrorCode.NoError)
                {
                    // The channel is closed before logging, so a failed print does not leave the
                    // Bluetooth link held open.
                    printerDriver.CloseChannel();
                    ServiceRegistry.RequestService<ILoggingHandler>()?
                        .LogMessage(Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Error, $"Failed to print - error code: {printError.Code}");
                    return false;
                }
                else
                {
                    // The success path closes the channel too, so every Print that opens a channel
                    // also closes it.
                    printerDriver.CloseChannel();
                }
            }

            return true;
        }
    }
}
