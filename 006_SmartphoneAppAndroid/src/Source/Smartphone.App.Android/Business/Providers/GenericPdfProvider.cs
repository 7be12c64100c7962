/*
 * Builds PDF files with Android's PdfDocument and sends print jobs to Bluetooth printers.
 * GeneratePdf either writes a flowing PDF through CreatePdf, or picks a printer plugin from the
 * current Bluetooth printer's model, retries Zebra initialisation through InitialisePrinter, and
 * shows a notification when printing does not succeed. GenerateFlexiPdf lays out list data from
 * the shared form view model as paged records at absolute positions. It first measures the tallest
 * record to decide how many records fit per page, then draws layout, common data and detail items
 * through DrawFlexiOperation. Each Draw method measures its content up front and returns a
 * ControlRender that pairs a height with a closure drawing at a y offset supplied later. Margins
 * and the running offset are instance fields reset by each document, while DefaultFontSize is
 * static, so a font size set by one flexi document carries into later documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.Graphics.Pdf;
using Android.Graphics;
using Android.Content.Res;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Bluetooth;

using Smartphone.App.Android.Business.Tasks.Printing;

using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI.Widget;

using Smartphone.Core.Framework;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework.Printing;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Android.Views;
using Smartphone.Core.Device.Scanning;
using Path = Android.Graphics.Path;

namespace Smartphone.App.Android.Business.Providers
{
    /// <summary>
    /// Derives from Java.Lang.Object, the Xamarin.Android base class for types taking part in Java
    /// interop.
    /// </summary>
    public class GenericPdfProvider : Java.Lang.Object, IGenericPdfProvider
    {

        /// <summary>
        /// Caps the extra Init attempts InitialisePrinter makes after a failed first attempt.
        /// </summary>
        const int _retryMax = 2;
        /// <summary>
        /// Counts retries for the lifetime of the instance, because nothing resets it; the retry
        /// budget is shared by every call on this provider.
        /// </summary>
        int _retryCount;
        /// <summary>
        /// Running vertical position on the current page. CreatePdf and CreateFlexiPdf reset it,
        /// and DrawSignature's closure reads it at render time.
        /// </summary>
        private int _currentOffsetY;

        /// <summary>
        /// Returns fileName only when suppressPrinting is set; every printing path returns an empty
        /// string whatever the outcome.
        /// </summary>
        public async Task<string> GeneratePdf(string fileName, PageOptions pageOptions, IEnumerable<IPrintOperation> operations, bool suppressPrinting = false, bool newMobileFormat = false)
        {
            // Writes the file without touching Bluetooth and returns the name as passed in, not
            // the full path that CreatePdf builds and returns.
            if (suppressPrinting)
            {
                this.CreatePdf(fileName, pageOptions, operations);
                return fileName;
            }
            // The provider from the registry is used without a null check.
            var bluetoothService = ServiceRegistry.RequestService<IBluetoothProvider>();

            // find the printer type

            var currentDevice = bluetoothService.GetCurrentDevice(DeviceType.Printer);
            // Records the selected model globally before any branch runs, and falls back to
            // Unknown when no printer is selected.
            PrinterHelper.Printer = currentDevice?.Model ?? BluetoothModel.Unknown;
            bool result = false;
            
            // For Woosim, Print runs only after Init succeeds, so result reflects the print
            // outcome in that case.
            if (currentDevice != null && currentDevice.Model == BluetoothModel.Woosim)
            {
                // this is a woosim printer, do stuff differently
                var printerPlugin = new WoosimPrinterPlugin(bluetoothService);

                result = await printerPlugin.Init();

                if (result)
                {
                    result = await printerPlugin.Print(operations);
                }
                printerPlugin = null;
            }
            else if (currentDevice != null && (currentDevice.Model == BluetoothModel.Zebra || currentDevice.Model == BluetoothModel.ESCPos))
            {
                // this is a zebra printer, send PDF file //
                ZebraPrinterPlugin printerPlugin;
                // Zebra printers get the Zpl language and ESCPos printers get Line_Print;
                // newMobileFormat chooses the V2 plugin, which is also passed true as its last
                // argument.
                if (!newMobileFormat)
                {
                    printerPlugin = new ZebraPrinterPlugin(currentDevice.Address, currentDevice.Model == BluetoothModel.Zebra ? LinkOS.Plugin.Abstractions.PrinterLanguage.Zpl : LinkOS.Plugin.Abstractions.PrinterLanguage.Line_Print, false);
                }

                else
                {
                    printerPlugin = new ZebraPrinterPluginV2(currentDevice.Address, currentDevice.Model == BluetoothModel.Zebra ? LinkOS.Plugin.Abstractions.PrinterLanguage.Zpl : LinkOS.Plugin.Abstractions.PrinterLanguage.Line_Print, true);
                }

                // Initialisation goes through the static ZebraPrinterPlugin.Init rather than the
                // instance. GenerateDocument's outcome is never read, so in this branch result
                // only records whether initialisation succeeded.
                result = await InitialisePrinter();

                if (result)
                {
                    await printerPlugin.GenerateDocument(pageOptions, operations);
                }
                printerPlugin = null;
            }
            else if (currentDevice == null)
            {
                // Check to see if this is a Brother printer that is already connected

                var bluetoothAdapter = BluetoothAdapter.DefaultAdapter;                
                // BondedDevices lists the phone's paired devices. A null adapter, as on a device
                // without Bluetooth, leaves deviceList null and skips the search.
                var deviceList = bluetoothAdapter?.BondedDevices;
                // The model is set to Brother before the search, so it stays Brother even when no
                // matching device is found.
                PrinterHelper.Printer = BluetoothModel.Brother;
                // Picks the first paired device whose non-empty name starts with "RJ-".
                var brotherPrinter = deviceList?.Where(r => !string.IsNullOrEmpty(r.Name) && r.Name.StartsWith("RJ-")).FirstOrDefault();
                if (brotherPrinter != null)
                {
                    var printerPlugin = new BrotherPrinterPlugin(bluetoothService, brotherPrinter.Address);
                    result = await printerPlugin.Print(pageOptions, operations);
                }
            }
            // Not of the accepted printer types
            if (result == false)
            {
                // Display the error and finish                
                var notificationService = ServiceRegistry.RequestService<INotificationService>();
                // Reached when the model is not handled, when initialisation or printing fails,
                // and when no "RJ-" device is paired. The title and message are resolved through
                // the current labels before being shown.
                var message = LocaleHelper.GetMessage(new List<DynamicControlMessage> { new DynamicControlMessage { Caption = DynamicControlHelpers.CurrentLabel(AppMessages.BTPrinterNotConnectedTitle),
                                                                                                                    Message = DynamicControlHelpers.CurrentLabel( AppMessages.BTPrinterNotConnectedMessage) } });
                notificationService?.ShowNotification(message);
            }
            // A caller cannot tell success from failure by this value; the notification is the
            // only failure signal.
            return string.Empty;
        }

        /// <summary>
        /// Needs a printer already selected in the Bluetooth provider and returns false at once
        /// without one. It uses the V3 plugin with the same language rule as GeneratePdf.
        /// </summary>
        public async Task<bool> PrintFormattedDocument(string templateName, string fileContent, string[] formatVariables, bool saveOnPrinter, bool continuousPrint = false)
        {
            var bluetoothService = ServiceRegistry.RequestService<IBluetoothProvider>();
            var currentDevice = bluetoothService.GetCurrentDevice(DeviceType.Printer);
            if (currentDevice == null)
            {
                return false;
            }
            PrinterHelper.Printer = currentDevice.Model;

            // continuousPrint is passed straight to the plugin constructor.
            var printerPlugin = new ZebraPrinterPluginV3(currentDevice.Address, currentDevice.Model == BluetoothModel.Zebra ? LinkOS.Plugin.Abstractions.PrinterLanguage.Zpl : LinkOS.Plugin.Abstractions.PrinterLanguage.Line_Print, continuousPrint);

            // The template is sent only after initialisation succeeds; result then holds the
            // plugin's own print outcome.
            bool result = await InitialisePrinter();

            if (result)
            {
                result = await printerPlugin.PrintFormattedDocument(templateName, fileContent, formatVariables, saveOnPrinter);
            }

            return result;
        }

        /// <summary>
        /// Closes the static Zebra connection that InitialisePrinter opens, so it covers both
        /// GeneratePdf and PrintFormattedDocument.
        /// </summary>
        public async Task<bool> ClosePrinterConnection()
        {
            return await ZebraPrinterPlugin.Close();
        }

        /// <summary>
        /// Tries Init, then retries while it fails and the shared counter allows. On a fresh
        /// instance with all attempts failing: first try fails, _retryCount 0&lt;2 retries, 1&lt;2
        /// retries, 2&lt;2 stops, giving three attempts. The post-increment leaves the counter at
        /// 3, so later calls get one attempt only.
        /// </summary>
        private async Task<bool> InitialisePrinter()
        {
            bool retVal = await ZebraPrinterPlugin.Init();
            while (!retVal && _retryCount++ < _retryMax)
            {
                retVal = await ZebraPrinterPlugin.Init();
            }
            return retVal;
        }

        /// <summary>
        /// Fallback margins, used when PageOptions leaves the matching margin null.
        /// </summary>
        private int DefaultLeftMargin = 10;
        private int DefaultRightMargin = 10;
        private int DefaultTopMargin = 20;
        private int DefaultBottomMargin = 20;

        /// <summary>
        /// Margins for the document in progress. They are overwritten at the start of CreatePdf and
        /// CreateFlexiPdf and read by the Draw methods while pieces are built.
        /// </summary>
        private int leftMargin = 10;
        private int rightMargin = 10;
        private int topMargin = 20;
        private int bottomMargin = 20;
        /// <summary>
        /// Static, so assigning it from PageOptions.FontSize in CreateFlexiPdf changes the fallback
        /// size for every instance and for later CreatePdf calls.
        /// </summary>
        private static float DefaultFontSize = 12;

        /// <summary>
        /// Per page definition: PageCount is how many pages its records need, and ListRecordCount
        /// is how many records go on each page.
        /// </summary>
        internal class PageNumberInfo
        {
            public int PageCount
            {
                get; set;
            }

            public int ListRecordCount
            {
                get; set;
            }
        }

        /// <summary>
        /// Always writes the file, whatever suppressPrinting says, and returns the name as given.
        /// </summary>
        public async Task<string> GenerateFlexiPdf(string fileName, PageOptions pageOptions, List<FlexiPageDefinition> pageDefs, bool suppressPrinting = false)
        {
            this.CreateFlexiPdf(fileName, pageOptions, pageDefs);
            return fileName;
        }

        /// <summary>
        /// Works in two passes over pageDefs. The first pass computes page counts from the measured
        /// record height. The second pass draws each page's layout, common data and records, then
        /// writes the document to the file.
        /// </summary>
        private void CreateFlexiPdf(string fileName, PageOptions pageOptions, List<FlexiPageDefinition> pageDefs)
        {
            // Gap in points added below layout items and between record rows.
            int yOffsetLineHeight = 5;

            // A font size here replaces the static fallback; it is not restored afterwards.
            if (pageOptions.FontSize != null)
            {
                DefaultFontSize = pageOptions.FontSize.Value;
            }

            // Output goes to the app's external Documents folder, and an existing file with the
            // same name is deleted first.
            string path = System.IO.Path.Combine(global::Android.App.Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath, fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                using (PdfDocument document = new PdfDocument())
                {
                    // Margins are truncated to whole points.
                    this.topMargin = pageOptions.TopMargin != null ? (int)pageOptions.TopMargin.Value : DefaultTopMargin;
                    this.bottomMargin = pageOptions.BottomMargin != null ? (int)pageOptions.BottomMargin.Value : DefaultBottomMargin;
                    this.leftMargin = pageOptions.LeftMargin != null ? (int)pageOptions.LeftMargin.Value : DefaultLeftMargin;
                    this.rightMargin = pageOptions.RightMargin != null ? (int)pageOptions.RightMargin.Value : DefaultRightMargin;

                    var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();

                    //The number of pages that the iteration of the details going over will take so we can reference this later
                    var pageCount = 0;
                    // Filled in pageDefs order; the second pass reads it back by pageInfoIndex, so
                    // both loops must visit the same definitions in the same order.
                    List<PageNumberInfo> pageNumberInfos = new List<PageNumberInfo>();
                    foreach (var pageDef in pageDefs)
                    {
                        // If any list property is missing, not a JArray or empty, the method
                        // returns. Since FileStream has already created the file, it is left empty
                        // and no PDF is written.
                        if (!(viewModel.PropertyBag[pageDef.DataSet.ListProperty] is JArray array))
                        {
                            return;
                        }

                        if (array.Count == 0)
                        {
                            return;
                        }

                        var headerToken = array.First;

                        //Calculate the max height of a record
                        //Header will always slide down if property name is before property value -.-.
                        float maxDetailHeigh = 0;
                        foreach (var flexiPrintData in pageDef.DataSet.PrintDetails)
                        {
                            // Values here are evaluated without a record token, so the height
                            // comes from the generator in its default context, not from any
                            // particular record.
                            var value = EvaluationContext.Default().GetValue(flexiPrintData.Generator);

                            if (value != null)
                            {
                                FlexiStringRenderer renderer = new FlexiStringRenderer(value.ToString());
                                renderer.DataDefinition = flexiPrintData;

                                var detailHeight = renderer.MeasureHeight(pageOptions, viewModel);

                                if (detailHeight > maxDetailHeigh)
                                {
                                    maxDetailHeigh = (float)detailHeight;
                                }
                            }
                        }

                        // Example: MaxHeight 500, topMargin 20 and a tallest detail of 40 give
                        // (500-20)/40 = 12 records per page. With 30 records, Math.Ceiling(30/12)
                        // gives 3 pages.
                        var maxRecordsPerPage = (int)((pageDef.DataSet.MaxHeight - this.topMargin) / maxDetailHeigh);
                        var totalPages = (int)Math.Ceiling((float)array.Count / (float)maxRecordsPerPage);

                        // Fewer records than fit on one page always means one page; exactly 12 of
                        // 12 also gives one page through the ceiling.
                        if (array.Count < maxRecordsPerPage)
                        {
                            totalPages = 1;
                        }
                        else if (array.Count > totalPages * maxRecordsPerPage && maxRecordsPerPage % array.Count > 1)
                        {
                            totalPages++;
                        }

                        pageNumberInfos.Add(new PageNumberInfo()
                        {
                            PageCount = totalPages,
                            ListRecordCount = maxRecordsPerPage
                        });

                        // Grand total across all definitions, passed as the page total to layout
                        // and common-data items.
                        pageCount += totalPages;
                    }

                    var pageInfoIndex = 0;
                    var totalPageNumberCount = 0;

                    foreach (var pageDef in pageDefs)
                    {
                        if (!(viewModel.PropertyBag[pageDef.DataSet.ListProperty] is JArray array))
                        {
                            return;
                        }

                        if (array.Count == 0)
                        {
                            return;
                        }

                        // Pages needed by this definition alone; detail items receive this as
                        // their page total instead of the grand total.
                        var pageCountHelper = pageNumberInfos.ElementAt(pageInfoIndex).PageCount;

                        var recordCounter = 0;

                        var startPosition = pageDef.DataSet.PrintDetails.First().StartPosition.Y;

                        // Page numbers continue across definitions. Example: definitions needing 2
                        // and 3 pages are numbered 1–2 and 3–5.
                        for (int pageNum = totalPageNumberCount + 1; pageNum <= pageCountHelper + totalPageNumberCount; pageNum++)
                        {
                            PdfDocument.PageInfo pageInfo = new PdfDocument.PageInfo.Builder(pageOptions.Width, pageOptions.Height, pageNum).Create();
                            PdfDocument.Page page = document.StartPage(pageInfo);

                            // Each new page restarts the running offset at the top margin.
                            this._currentOffsetY = topMargin;

                            foreach (var printOp in pageDef.Layout)
                            {
                                // The offset advances by height plus gap before Render, so the
                                // first layout item is drawn at topMargin + height + 5. Null items
                                // are skipped.
                                foreach (ControlRender controlPart in DrawFlexiOperation(printOp, pageOptions, pageInfo, pageCount, null, viewModel))
                                {
                                    if (controlPart != null)
                                    {
                                        controlPart.Render(page.Canvas, this._currentOffsetY += controlPart.Height + yOffsetLineHeight);
                                    }
                                }
                            }

                            // Common data is drawn at its own height plus the gap, not at the
                            // running offset, and does not advance it. Null items are not filtered
                            // here.
                            foreach (var printOp in pageDef.CommonData)
                            {
                                foreach (ControlRender controlPart in DrawFlexiOperation(printOp, pageOptions, pageInfo, pageCount, null, viewModel))
                                {
                                    controlPart.Render(page.Canvas, controlPart.Height + yOffsetLineHeight);
                                }
                            }

                            //The X position of the record after each record is draw
                            var currentYPositionOfRecord = 0;

                            // Walks this page's slice of records, starting where the previous page
                            // stopped; currentYPositionOfRecord carries the row position across
                            // records on the page.
                            for (int arrayItem = recordCounter; arrayItem < (recordCounter + pageNumberInfos.ElementAt(pageInfoIndex).ListRecordCount); arrayItem++)
                            {
                                // Clean break
                                // if the pagenumberinfo.listrecordcount bumps the arrayItem beyond the items within the list
                                if (arrayItem > array.Count - 1)
                                    break;

                                var detailToken = array[arrayItem];
                                // Wraps the record so generators inside DrawFlexiOperation
                                // evaluate against this record's JSON.
                                var cvs = new JObjectConditionValueSelector(detailToken);

                                // Reset for each record, so the first detail of every record opens
                                // a new row.
                                var tallestHeightOutOfRecord = 0;

                                // All detail pieces for one record are built and null results
                                // removed before any drawing starts.
                                var controls = pageDef.DataSet.PrintDetails.SelectMany(o => DrawFlexiOperation(o, pageOptions, pageInfo, pageCountHelper, cvs, viewModel)).Where(o => o != null).ToArray();

                                foreach (var detail in controls)
                                {
                                    // When a piece would cross the bottom margin, the page is
                                    // finished and a new one is started with the same PageInfo, so
                                    // it repeats the page number. Layout and common data are not
                                    // redrawn on that page.
                                    if (_currentOffsetY + detail.Height > pageOptions.Height - bottomMargin)
                                    {
                                        document.FinishPage(page);

                                        page = document.StartPage(pageInfo);
                                        this._currentOffsetY = topMargin;
                                        currentYPositionOfRecord = 0;
                                    }

                                    // The running offset here only feeds the overflow check;
                                    // drawing uses currentYPositionOfRecord.
                                    _currentOffsetY += detail.Height;

                                    if (tallestHeightOutOfRecord < detail.Height)
                                    {
                                        //New tallest record so we set the height and the position so when we move to the next record
                                        //this is the position that'll get used for each record
                                        tallestHeightOutOfRecord = detail.Height;

                                        // The row moves down only when a taller piece appears.
                                        // Example: three details of height 12 move it once by 12+5
                                        // = 17, and all three draw at the same offset, separated
                                        // by their own StartPosition.X. Heights 12 then 20 would
                                        // move it 17 then 25.
                                        currentYPositionOfRecord += tallestHeightOutOfRecord + yOffsetLineHeight;
                                    }

                                    // The offset is added to each detail's own StartPosition.Y
                                    // inside the Draw closures.
                                    detail.Render(page.Canvas, currentYPositionOfRecord);
                                }
                            }

                            // Advances by the planned per-page count, even on the last, partly
                            // filled page.
                            recordCounter += pageNumberInfos.ElementAt(pageInfoIndex).ListRecordCount;

                            // Ends the page whether it was the planned one or one started by
                            // overflow.
                            document.FinishPage(page);
                        }

                        totalPageNumberCount += pageCountHelper;
                        pageInfoIndex++;
                    }

                    // Writes all finished pages to the file stream before the document is closed.
                    document.WriteTo(stream);
                    document.Close();
                }

                stream.Close();
            }
        }

        /// <summary>
        /// Dispatches a flexi operation to its Draw method by runtime type and yields the pieces.
        /// Types it does not match yield nothing, and image pieces can be null.
        /// </summary>
        public IEnumerable<ControlRender> DrawFlexiOperation(FlexiPrintOperation op, PageOptions pageOptions, PdfDocument.PageInfo pageInfo, int totalPageCount, IConditionValueSelector cvs, IDynamicFormViewModelShared vm)
        {
            if (op is FlexiPrintData data)
            {
                // FlexiPrintBarcode is tested inside the FlexiPrintData case, so barcodes never
                // reach the string renderer.
                if (data is FlexiPrintBarcode barcode)
                    yield return this.DrawFlexiBarcode(barcode, pageOptions, cvs, vm);
                else
                {
                    //Flexi string rendering
                    foreach (var a in this.DrawFlexiString(data, pageOptions, cvs, vm))
                    {
                        yield return a;
                    }
                }
            }
            else if (op is FlexiPrintPageNumber pageNumber)
            {
                // The page number comes from pageInfo, so every page started from that PageInfo
                // prints the same number.
                yield return this.DrawFlexiPageNumber(pageNumber, pageOptions, pageInfo, totalPageCount, cvs, vm);
            }
            else if (op is FlexiPrintLine line)
            {
                // Lines are drawn at absolute coordinates and contribute a fixed height of 2.
                yield return this.DrawFlexiLine(line.StartPosition, line.EndPosition);
            }
            else if (op is FlexiPrintImage flexiImage)
            {
                // Null when no bitmap could be loaded.
                yield return this.DrawFlexiImage(flexiImage, pageOptions);
            }
            else if (op is FlexiPrintSignature printSignature)
            {
                // The signature is read from the view model's property bag.
                yield return this.DrawFlexiSignature(printSignature, pageOptions, vm);
            }
        }


        /// <summary>
        /// Flow layout with one shared PageInfo numbered 1. Each piece is drawn at the running
        /// offset, which then moves down by the piece's height, and a new page starts when the next
        /// piece would pass the bottom margin. Returns the full file path.
        /// </summary>
        private string CreatePdf(string fileName, PageOptions pageOptions, IEnumerable<IPrintOperation> operations)
        {
            string path = System.IO.Path.Combine(global::Android.App.Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath, fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                using (PdfDocument document = new PdfDocument())
                {
                    this.topMargin = pageOptions.TopMargin != null ? (int)pageOptions.TopMargin.Value : DefaultTopMargin;
                    this.bottomMargin = pageOptions.BottomMargin != null ? (int)pageOptions.BottomMargin.Value : DefaultBottomMargin;
                    this.leftMargin = pageOptions.LeftMargin != null ? (int)pageOptions.LeftMargin.Value : DefaultLeftMargin;
                    this.rightMargin = pageOptions.RightMargin != null ? (int)pageOptions.RightMargin.Value : DefaultRightMargin;

                    // Every page, including those started by page breaks, reuses this numbered-1
                    // PageInfo.
                    PdfDocument.PageInfo pageInfo = new PdfDocument.PageInfo.Builder(pageOptions.Width, pageOptions.Height, 1).Create();
                    PdfDocument.Page page = document.StartPage(pageInfo);

                    _currentOffsetY = topMargin;

                    // ToArray builds every piece before drawing starts, which includes loading
                    // images and measuring text. Null pieces from missing images are dropped.
                    foreach (ControlRender controlPart in operations.SelectMany(o => this.DrawOperation(o, pageOptions))
                                                                    .Where(o => o != null).ToArray())
                    {
                        // Example: page height 800 and bottom margin 20 give a limit of 780. At
                        // offset 770, a 12-high piece reaches 782, so a new page starts at
                        // topMargin. A piece taller than the usable height is still drawn after
                        // the break.
                        if (_currentOffsetY + controlPart.Height > pageOptions.Height - bottomMargin)
                        {
                            // break on a page
                            document.FinishPage(page);

                            page = document.StartPage(pageInfo);
                            _currentOffsetY = topMargin;
                        }
                        // Drawn at the slot top before the offset advances; DrawSignature's
                        // closure relies on this by reading _currentOffsetY during Render.
                        controlPart.Render(page.Canvas, _currentOffsetY);

                        _currentOffsetY += controlPart.Height;
                    }

                    // Closes the last page, which may be the one started by the final break.
                    document.FinishPage(page);
                    document.WriteTo(stream);
                    document.Close();
                }

                stream.Close();
            }

            return path;
        }

        /// <summary>
        /// Converts one print operation into render pieces. The string check stands on its own,
        /// apart from the else-if chain that follows, which handles whitespace, new lines,
        /// signatures, images and barcodes.
        /// </summary>
        public IEnumerable<ControlRender> DrawOperation(IPrintOperation op, PageOptions pageOptions)
        {
            if (op is PrintStringOperation)
            {
                foreach (ControlRender r in this.DrawString(op as PrintStringOperation, pageOptions))
                {
                    yield return r;
                }
            }

            if (op is PrintWhitespaceOperation)
            {
                var typedOp = (op as PrintWhitespaceOperation);
                // Whitespace contributes only its height, truncated to int.
                yield return new ControlRender((int)typedOp.Height);
            }
            else if (op is PrintNewLineOperation)
            {
                // A new line is a fixed 10-point gap.
                yield return new ControlRender(10);
            }
            else if (op is PrintSignatureOperation)
            {
                // signature
                var printOp = (op as PrintSignatureOperation);

                // SignaturePoints is the encoded stroke string that RenderExistingPoints parses.
                yield return this.DrawSignature(printOp.SignaturePoints);
            }
            else if (op is PrintImageOperation)
            {
                // May yield null when no image loads; CreatePdf filters these out.
                yield return this.DrawImage(op as PrintImageOperation, pageOptions);
            }
            else if (op is PrintBarcodeOperation)
            {
                yield return this.DrawBarcode(op as PrintBarcodeOperation, pageOptions);
            }
        }

        /// <summary>
        /// Height defaults to 20% of the page width. Width is either the area between the margins
        /// or a percentage of the page, and the barcode is centred. Example: width 400 with 10/10
        /// margins gives a 380-wide, 80-high barcode starting at x 10.
        /// </summary>
        private ControlRender DrawBarcode(PrintBarcodeOperation entity, PageOptions options)
        {
            var height = entity.MaxHeight ?? (int)(options.Width * .2);
            
            var width = entity.PercentageWidth == null ? (options.Width - this.leftMargin - this.rightMargin) : (int)(options.Width * (entity.PercentageWidth / 100f));

            var startPos = (options.Width - width) / 2;

            return new ControlRender((Action<Canvas, int> )((Canvas canvas, int y) =>
                {
                    BarcodeDrawingHelper.DrawBarcode(canvas, entity.Barcode, width, height, new Point(startPos, y));
            }), height, false);
        }

        /// <summary>
        /// The barcode value comes from the generator evaluated against the record token when there
        /// is one. If it evaluates to null, the entity's fixed Barcode is used.
        /// </summary>
        private ControlRender DrawFlexiBarcode(FlexiPrintBarcode entity, PageOptions options, IConditionValueSelector cvs, IDynamicFormViewModelShared vm)
        {
            var data = EvaluationContext.Default().GetValue(entity.Generator, (cvs as JObjectConditionValueSelector)?.Token);

            var barcode = data == null ? entity.Barcode : data.ToString();

            var height = entity.MaxHeight ?? (int)(options.Width * .2);

            var width = entity.PercentageWidth == null ? (options.Width - this.leftMargin - this.rightMargin) : (int)(options.Width * (entity.PercentageWidth / 100f));

            var startPos = (options.Width - width) / 2;

            return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) =>
            {
                // Placement is absolute at StartPosition, shifted by the row offset and lifted by
                // 10 points; the centred start computed above is not used.
                BarcodeDrawingHelper.DrawBarcode(canvas, barcode, width, height, new Point(entity.StartPosition.X, entity.StartPosition.Y + yoffset - 10));


            }), height, false);
        }

        /// <summary>
        /// Renders a generator value as one or more lines at absolute positions, wrapping at
        /// entity.MaxWidth. Each line is its own piece with height equal to the font size.
        /// </summary>
        private IEnumerable<ControlRender> DrawFlexiString(FlexiPrintData entity, PageOptions options, IConditionValueSelector cvs, IDynamicFormViewModelShared vm)
        {
            // Get value from Generator

            var currentFontSize = entity.FontSize ?? DefaultFontSize;

            // Evaluated against the current record's token; a null value prints as an empty
            // string.
            var value = EvaluationContext.Default().GetValue(entity.Generator, (cvs as JObjectConditionValueSelector)?.Token);

            var text = value == null ? string.Empty : value.ToString();

            Paint textPaint = new Paint() { TextSize = currentFontSize, Color = Color.Black };
            textPaint.SubpixelText = true;

            textPaint.SetTypeface(Typeface.Create(options.AndroidFont ?? "normal", TypefaceStyle.Normal));

            var xPos = entity.StartPosition.X;

            int yPos = entity.StartPosition.Y;

            // Captured by every line closure from this call and increased by each render's offset,
            // so the lines stack. Example: two lines rendered with offset 17 land at yPos+17 and
            // yPos+34.
            var currentYPos = 0;
            int maxString = entity.MaxWidth;
            var printString = text.ToString();

            // Centring overrides StartPosition.X with the page's horizontal middle and draws the
            // text centred on it.
            if (entity.Center)
            {
                textPaint.TextAlign = Paint.Align.Center;
                xPos = options.Width / 2;
            }

            // Wrapping runs only when the whole text, including any line breaks, measures wider
            // than maxString; otherwise it is drawn as a single piece.
            float length = textPaint.MeasureText(text.ToString());
            if (length > maxString)
            {
                // potentially a long string follows										  
                string[] lines = printString.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                // Each CRLF-separated line is wrapped on its own.
                foreach (var l in lines)
                {
                    string newString = l.TrimEnd(' ');

                    length = textPaint.MeasureText(newString);
                    int sepIndex = 0;
                    // Ends when the rest fits, is empty, or contains no space; in the last case
                    // the rest is drawn as one line even if too wide.
                    while (length > maxString && newString.Length > 0 && sepIndex != -1)
                    {
                        sepIndex = newString.IndexOf(" ");
                        if (sepIndex != -1)
                        {
                            string part = newString.Substring(0, sepIndex);
                            float fSize = textPaint.MeasureText(part);
                            // Grows the line word by word. Example with maxString 100: "aaa" is
                            // 40, "aaa bbb" is 85 and fits, and "aaa bbb ccc" is 130, so the break
                            // goes back to the space after "bbb" and "aaa bbb" is emitted.
                            while (fSize < maxString && sepIndex != -1)
                            {
                                int tmp = sepIndex;
                                sepIndex = newString.IndexOf(" ", sepIndex + 1);
                                if (sepIndex == -1)
                                {
                                    sepIndex = newString.Length;
                                }

                                string tmpPart = newString.Substring(0, sepIndex);
                                float tmpSize = textPaint.MeasureText(tmpPart);
                                // Restores the previous space so the overflowing word starts the
                                // next line.
                                if (tmpSize > maxString)
                                {
                                    sepIndex = tmp;
                                    break;
                                }
                                else
                                {
                                    part = tmpPart;
                                    fSize = tmpSize;
                                }

                                // The part already covers the whole remaining line, so there is
                                // nothing left to add.
                                if (part.Length == newString.Length)
                                {
                                    break;
                                }
                            }
                            // The first word is emitted even when it alone is wider than
                            // maxString, since the growth loop is skipped in that case.
                            yield return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                                currentYPos += yoffset;

                                canvas.DrawText(part, xPos, yPos + currentYPos, textPaint);

                            }), (int)currentFontSize, false);

                            // The rest starts at the break space with leading spaces removed; in
                            // the example it becomes "ccc", which fits and leaves the loop.
                            newString = newString.Substring(sepIndex).TrimStart(' ');
                            length = textPaint.MeasureText(newString);

                        }
                    }

                    // Trim any crap off the end
                    newString = newString.Trim(' ');
                    // Whatever is left after wrapping becomes the last line, unless it is blank.
                    if (!string.IsNullOrEmpty(newString))
                    {
                        yield return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                            currentYPos += yoffset;
                            canvas.DrawText(newString, xPos, yPos + currentYPos, textPaint);

                        }), (int)currentFontSize, false);
                    }
                }
            }
            else
            {
                // The single-line case adds the offset directly and does not use currentYPos.
                yield return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                    canvas.DrawText(printString, xPos, yPos + yoffset, textPaint);

                }), (int)currentFontSize, false);
            }
        }

        /// <summary>
        /// Substitutes the page number and page total into FormatString and draws it at
        /// StartPosition plus the row offset.
        /// </summary>
        private ControlRender DrawFlexiPageNumber(FlexiPrintPageNumber entity, PageOptions options, PdfDocument.PageInfo pageInfo, int totalPageCount, IConditionValueSelector cvs, IDynamicFormViewModelShared vm)
        {
            float currentFontSize = entity.FontSize ?? DefaultFontSize;

            //Replace my placeholders ({pageNum} and $ {pageTotal})
            var pageInfoDetail = entity.FormatString.Replace("{pageNum}", pageInfo.PageNumber.ToString());
            // The total is the count the caller passes: the document total for layout items, the
            // definition's count for details.
            pageInfoDetail = pageInfoDetail.Replace("{pageTotal}", totalPageCount.ToString());

            Paint textPaint = new Paint() { TextSize = currentFontSize, Color = Color.Black };
            textPaint.SubpixelText = true;
            textPaint.SetTypeface(Typeface.Create(options.AndroidFont ?? "normal", TypefaceStyle.Normal));

            // Height is the font size, truncated to int.
            return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                canvas.DrawText(pageInfoDetail,
                            entity.StartPosition.X,
                            entity.StartPosition.Y + yoffset,
                            textPaint);

            }), (int)currentFontSize);
        }

        /// <summary>
        /// Loads a bitmap from a drawable resource or from ImageHelpers, scales it to fit MaxHeight
        /// or MaxWidth, and draws it at StartPosition. It ignores the render offset and returns
        /// null when nothing loads.
        /// </summary>
        private ControlRender DrawFlexiImage(FlexiPrintImage entity, PageOptions options)
        {
            Bitmap bitmap = null;
            if (entity.ResourceName != null)
            {
                // resource image
                Resources resources = global::Android.App.Application.Context.Resources;
                // Resource names are looked up without the ".png" extension.
                string sImageName = entity.ResourceName.Replace(".png", "");

                int img_res_id = resources.GetIdentifier(sImageName, "drawable", global::Android.App.Application.Context.PackageName);
                // GetIdentifier returns 0 when no resource is found, so the lookup is retried with
                // the name in lower case.
                if (img_res_id == 0)
                {
                    img_res_id = resources.GetIdentifier(sImageName.ToLower(), "drawable", global::Android.App.Application.Context.PackageName);
                }

                bitmap = BitmapFactory.DecodeResource(resources, img_res_id);
            }
            else
            {
                // image from web service or database
                var data = ImageHelpers.GetImage(entity.ImageConfig).Result;
                // Result blocks until the image task completes; an empty or null payload leaves
                // bitmap null.
                if (data != null && data.Length > 0)
                {
                    BitmapFactory.Options options1 = new BitmapFactory.Options();
                    // InScaled false keeps the pixel size from being adjusted for screen density.
                    options1.InScaled = false;
                    options1.InPreferredConfig = Bitmap.Config.Argb8888;

                    bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length, options1);
                }
            }

            if (bitmap != null)
            {
                // image height formula
                float bmpHeight = bitmap.Height;

                // get scaled width
                float scaledWidth = bitmap.Width;
                // MaxHeight takes priority, and MaxWidth is checked only when the height did not
                // need reducing. Example: a 400x200 bitmap with MaxHeight 100 scales by 0.5 to
                // 200x100.
                if (entity.MaxHeight != null && bmpHeight > entity.MaxHeight)
                {
                    // we need to resize
                    float scale = entity.MaxHeight.Value / bmpHeight;
                    bmpHeight = bmpHeight * scale;
                    scaledWidth = scaledWidth * scale;
                }
                else if (entity.MaxWidth != null && scaledWidth > entity.MaxWidth)
                {
                    // we need to resize
                    float scale = entity.MaxWidth.Value / scaledWidth;
                    // Scales both sides by the same factor, so the aspect ratio is kept.
                    bmpHeight = bmpHeight * scale; ;
                    scaledWidth = scaledWidth * scale;
                }

                var xPos = entity.StartPosition.X;
                var yPos = entity.StartPosition.Y;

                // Turns the scaled size back into factors for the matrix.
                var scaleX = scaledWidth / bitmap.Width;
                var scaleY = bmpHeight / bitmap.Height;

                var matrix = new Matrix();
                // Scaling around the pivot at (xPos, yPos) keeps the image's top-left corner at
                // StartPosition.
                matrix.SetScale(scaleX, scaleY, xPos, yPos);

                // Replaces the canvas matrix only for this draw and restores the saved one
                // afterwards, so later pieces are not scaled.
                return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yOffset) => {
                    var c = canvas.Matrix;
                    canvas.Matrix = matrix;
                    canvas.DrawBitmap(bitmap, xPos, yPos, new Paint(PaintFlags.FilterBitmap));
                    canvas.Matrix = c;
                }), (int)bmpHeight);
            }

            return null;
        }

        /// <summary>
        /// The signature string is read when the piece is built; the path is drawn at StartPosition
        /// at half scale and ignores the render offset.
        /// </summary>
        private ControlRender DrawFlexiSignature(FlexiPrintSignature entry, PageOptions options, IDynamicFormViewModelShared vm)
        {
            float scale = .5f;
            // (int)(155 × 0.5) is 77, plus the truncated font size; with 12 the piece is 89 high.
            int height = (int)(155f * scale) + (int)DefaultFontSize;
            var signature = vm.PropertyBag[entry.SignatureProperty] as string;
            return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yOffset) => {
                var path = RenderExistingPoints(signature, entry.StartPosition.X, entry.StartPosition.Y, scale);
                var linePaint = new Paint() { Color = Color.Black, StrokeWidth = 1f };
                linePaint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(path, linePaint);
            }), height);
        }

        /// <summary>
        /// Draws a straight stroke between two absolute positions.
        /// </summary>
        private ControlRender DrawFlexiLine(FlexiPrintPosition start, FlexiPrintPosition end)
        {
            var scale = .5f;

            var fontSize = DefaultFontSize;
            return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yOffset) =>
            {
                var path = RenderLine(start, end);

                var linePaint = new Paint() { Color = Color.Black, StrokeWidth = 1f };
                linePaint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(path, linePaint);

            }), 2);
        }
        /// <summary>
        /// A single moveTo and lineTo pair, in page coordinates with no scaling.
        /// </summary>
        private static Path RenderLine(FlexiPrintPosition startPosition, FlexiPrintPosition endPosition)
        {
            var path = new Path();

            var startPoint = new PointF(startPosition.X, startPosition.Y);
            path.MoveTo(startPoint.X, startPoint.Y);


            var endPoint = new PointF(endPosition.X, endPosition.Y);
            path.LineTo(endPoint.X, endPoint.Y);

            return path;
        }

        /// <summary>
        /// Renders a plain text operation from the left margin, wrapping at the width between the
        /// margins with the same word-growth method as DrawFlexiString.
        /// </summary>
        private IEnumerable<ControlRender> DrawString(PrintStringOperation entity, PageOptions options)
        {
            // Calculate size to be set

            var currentFontSize = entity.FontSize ?? DefaultFontSize;

            var androidFont = Typeface.Create(options.AndroidFont ?? "normal", TypefaceStyle.Normal);

            Paint textPaint = new Paint() { TextSize = currentFontSize, Color = Color.Black };
            textPaint.SubpixelText = true;
            textPaint.SetTypeface(androidFont);
            // The whole text is measured once to decide whether wrapping is needed.
            float length = textPaint.MeasureText(entity.Text);

            var xPos = this.leftMargin;
            // Available width, for example 400 - 10 - 10 = 380.
            var maxString = options.Width - this.leftMargin - this.rightMargin;

            var printString = entity.Text;

            if (entity.Center)
            {
                textPaint.TextAlign = Paint.Align.Center;
                xPos = options.Width / 2;
            }

            // Wrapping works per CRLF line, as in DrawFlexiString.
            if (length > maxString)
            {
                // potentall a long string follows										  
                string[] lines = printString.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                foreach (var l in lines)
                {
                    string newString = l.TrimEnd(' ');

                    length = textPaint.MeasureText(newString);
                    int sepIndex = 0;
                    while (length > maxString && newString.Length > 0 && sepIndex != -1)
                    {
                        sepIndex = newString.IndexOf(" ");
                        if (sepIndex != -1)
                        {
                            string part = newString.Substring(0, sepIndex);
                            float fSize = textPaint.MeasureText(part);
                            while (fSize < maxString && sepIndex != -1)
                            {
                                int tmp = sepIndex;
                                sepIndex = newString.IndexOf(" ", sepIndex + 1);
                                if (sepIndex == -1)
                                {
                                    sepIndex = newString.Length;
                                }

                                string tmpPart = newString.Substring(0, sepIndex);
                                float tmpSize = textPaint.MeasureText(tmpPart);
                                if (tmpSize > maxString)
                                {
                                    sepIndex = tmp;
                                    break;
                                }
                                else
                                {
                                    part = tmpPart;
                                    fSize = tmpSize;
                                }
                                if (part.Length == newString.Length)
                                {
                                    break;
                                }
                            }
                            yield return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                                // Turns the slot top into a baseline: adding the font size and
                                // subtracting the descent keeps descenders inside the slot of
                                // height currentFontSize.
                                canvas.DrawText(part, xPos, yoffset + currentFontSize - textPaint.Descent(), textPaint);

                            }), (int)currentFontSize, false);

                            newString = newString.Substring(sepIndex).TrimStart(' ');
                            length = textPaint.MeasureText(newString);

                        }
                    }

                    // Trim any crap off the end
                    newString = newString.Trim(' ');
                    if (!string.IsNullOrEmpty(newString))
                    {
                        yield return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                            canvas.DrawText(newString, xPos, yoffset + currentFontSize - textPaint.Descent(), textPaint);

                        }), (int)currentFontSize, false);
                    }
                }
            }
            else
            {
                yield return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yoffset) => {
                    canvas.DrawText(printString, xPos, yoffset + currentFontSize - textPaint.Descent(), textPaint);

                }), (int)currentFontSize, false);
            }
        }

        /// <summary>
        /// Loads a bitmap, limits it to MaxHeight and to the width between the margins while
        /// keeping its aspect ratio, centres it, and draws a pre-scaled copy at the render offset.
        /// Returns null when nothing loads.
        /// </summary>
        private ControlRender DrawImage(PrintImageOperation entity, PageOptions options)
        {
            Bitmap bitmap = null;
            if (entity.ResourceName != null)
            {
                // resource image
                Resources resources = global::Android.App.Application.Context.Resources;
                string sImageName = entity.ResourceName.Replace(".png", "");

                int img_res_id = resources.GetIdentifier(sImageName, "drawable", global::Android.App.Application.Context.PackageName);
                if (img_res_id == 0)
                {
                    img_res_id = resources.GetIdentifier(sImageName.ToLower(), "drawable", global::Android.App.Application.Context.PackageName);
                }

                bitmap = BitmapFactory.DecodeResource(resources, img_res_id);
            }
            else
            {
                // image from web service or database
                var data = ImageHelpers.GetImage(entity.ImageConfig).Result;
                if (data != null && data.Length > 0)
                {
                    bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                }
            }

            if (bitmap != null)
            {
                // image height formula
                var paint = new Paint() { AntiAlias = true };

                float bmpHeight = bitmap.Height;
                float bmpWidth = bitmap.Width;

                // The height is truncated before comparing, and the width follows the original
                // aspect ratio.
                if (entity.MaxHeight != null)
                {
                    if ((int)bmpHeight > entity.MaxHeight)
                    {
                        // scale has to occur

                        var scale = bmpWidth / bmpHeight;

                        bmpHeight = entity.MaxHeight.Value;
                        bmpWidth = bmpHeight * scale;

                    }
                }

                // Recomputes from the original bitmap so the width becomes exactly the space
                // between the margins. Example: 800x400 with MaxHeight 200 becomes 400x200; on a
                // 400-wide page with 10/10 margins it then becomes 380x190.
                if (bmpWidth > options.Width - leftMargin - rightMargin)
                {
                    // we need to resize
                    var scale = (float)(options.Width - leftMargin - rightMargin) / (float)bitmap.Width;

                    var invScale = bmpHeight / bmpWidth;

                    bmpHeight = bitmap.Height * scale;
                    bmpWidth = bmpHeight / invScale;
                }

                // Centres horizontally; with the example sizes xPos is (400-380)/2 = 10.
                var xPos = (options.Width - (int)bmpWidth) / 2;

                // Builds the scaled copy once, while the piece is created, so Render only draws
                // it.
                var img = Bitmap.CreateScaledBitmap(bitmap, (int)bmpWidth, (int)bmpHeight, false);

                return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yOffset) => {
                    canvas.DrawBitmap(img, xPos, yOffset, paint);
                }), (int)bmpHeight);
            }

            return null;
        }

        /// <summary>
        /// The reserved height matches DrawFlexiSignature: 77 plus the truncated default font size.
        /// </summary>
        private ControlRender DrawSignature(string signature)
        {
            float scale = .5f;
            int height = (int)(155f * scale) + (int)DefaultFontSize;

            return new ControlRender((Action<Canvas, int>)((Canvas canvas, int yOffset) => {
                // Uses the shared running offset rather than yOffset; CreatePdf passes the same
                // value, since it renders before advancing.
                var path = RenderExistingPoints(signature, this.leftMargin, this._currentOffsetY, scale);
                var linePaint = new Paint() { Color = Color.Black, StrokeWidth = 1f };
                linePaint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(path, linePaint);
            }), height);


        }

        /// <summary>
        /// Converts an encoded signature into a smoothed path, scaling each point and then shifting
        /// it by the offsets.
        /// </summary>
        private static Path RenderExistingPoints(string points, int xOffset, int yOffset, float scale)
        {
            var path = new Path();

            // SplitToPaths breaks the string into strokes; each stroke is drawn as its own
            // subpath.
            var strokes = Smartphone.App.Android.UI.Widget.SignatureView.SplitToPaths(points).ToArray();

            foreach (var stroke in strokes)
            {
                for (int i = 0; i < stroke.Length; i++)
                {
                    var p = stroke[i];

                    // Scale is applied before the offset, so the offset stays in page units.
                    var translatedPoint = new PointF((float)(p.X * scale) + xOffset, (float)(p.Y * scale) + yOffset);

                    if (i == 0)
                    {
                        // Each stroke starts a new subpath; a one-point stroke adds only this move
                        // and draws nothing.
                        path.MoveTo(translatedPoint.X, translatedPoint.Y);
                    }
                    else if (i == stroke.Length - 1)
                    {
                        path.LineTo(translatedPoint.X, translatedPoint.Y);
                    }
                    else
                    {
                        var inc = stroke[i - 1];
                        var pc = new PointF((inc.X * scale) + xOffset, (inc.Y * scale) + yOffset);
                        // Middle points become quadratic curves, with the previous point as the
                        // control and the midpoint of previous and current as the end, which
                        // smooths the stroke. The last point is joined with a straight line.
                        path.QuadTo(pc.X, pc.Y, (translatedPoint.X + pc.X) / 2, (translatedPoint.Y + pc.Y) / 2);
                    }
                }
            }

            return path;
        }
    }
}
