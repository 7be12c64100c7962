/*
 * Overrides document generation for Zebra printers by drawing all operations into one bitmap and
 * passing it to the base class's PrintBitmap. It sets PrinterHelper's shared page width, margin
 * and vertical offset first, because the renders read them when DrawOp is enumerated. The page
 * width is the paper width in millimetres converted to pixels and multiplied by a factor from
 * AdjustWidthBy. Each render advances the offset as in the other bitmap printers. Below API level
 * 19 nothing is printed.
 */
using Android.Content;
using Android.OS;
using Java.Net;
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Printing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Multi.QrCode.Internal;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    /// <inheritdoc/>
    public class ZebraPrinterPluginV2 : ZebraPrinterPlugin
    {
        /// <inheritdoc/>
        public ZebraPrinterPluginV2(string bluetoothAddress, PrinterLanguage printerLanguage, bool continuousPrint) :
            base(bluetoothAddress, printerLanguage, continuousPrint) { }

        ///<inheritdoc/>
        public override async Task GenerateDocument(PageOptions pageOptions, IEnumerable<IPrintOperation> operations)
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt < 19)
            {
                return;
            }
            // For example, 72 mm gives 272 pixels, and multiplying by 2.34 gives a PageWidth of
            // 636.
            PrinterHelper.PageWidth = (int)(PrinterHelper.ConvertToPixels(pageOptions.Width) * AdjustWidthBy(pageOptions.Width));
            PrinterHelper.CurrentOffsetY = DefaultVerticalMargin;
            // A margin of -1 chooses a 2-pixel default. A null margin takes GetValueOrDefault and
            // becomes 0 pixels.
            if (pageOptions.LeftMargin != -1) PrinterHelper.MarginLeft = PrinterHelper.ConvertToPixels(pageOptions.LeftMargin.GetValueOrDefault());
            else PrinterHelper.MarginLeft = 2;

            // ToArray lays out every render now, using the page state set just above.
            var controlRenders = operations.SelectMany(PrinterHelper.DrawOp).ToArray();
            var bitmapHeight = controlRenders.Sum(ro => ro.Height) + DefaultVerticalMargin;

            using (global::Android.Graphics.Bitmap bitmap = global::Android.Graphics.Bitmap.CreateBitmap(PrinterHelper.PageWidth, bitmapHeight, global::Android.Graphics.Bitmap.Config.Argb8888))
            {
                using (global::Android.Graphics.Canvas canvas = new global::Android.Graphics.Canvas(bitmap))
                {
                    canvas.DrawColor(global::Android.Graphics.Color.White);
                    foreach (var render in controlRenders)
                    {
                        if (!render.SameLine)
                            PrinterHelper.CurrentOffsetY += render.Height;
                        render.Render(canvas, PrinterHelper.CurrentOffsetY);
                    }
                }
                await PrintBitmap(bitmap);
            }
        }

        /// <summary>
        /// Picks a width factor by paper width in millimetres; widths under 45 keep 2.60. For
        /// example, 72 gives 2.34 and 58 gives 2.53, because only the first threshold the width
        /// reaches in the else-if chain applies.
        /// </summary>
        private float AdjustWidthBy(int width)
        {
            float percent = 2.60F;

            if (width >= 80)
                percent = 2.29F;

            if (width >= 75)
                percent = 2.31F;
            else if (width >= 70)
                percent = 2.34F;
            else if (width >= 65)
                percent = 2.43F;
            else if (width >= 60)
                percent = 2.45F;
            else if (width >= 55)
                percent = 2.53F;
            else if (width >= 50)
                percent = 2.55F;
            else if (width >= 45)
                percent = 2.93F;

            return percent;
        }
    }
}
