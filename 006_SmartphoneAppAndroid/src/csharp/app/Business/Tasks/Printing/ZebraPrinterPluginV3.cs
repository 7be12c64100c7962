/*
 * Prints Zebra label templates in one of three ways once the printer's language and status checks
 * pass. It can store raw template content on the printer, fill a template already stored there by
 * name, or fill "^FD^FS" placeholders in given content and send the result. Filling by name uses
 * the base class's Printer as a format printer and passes values keyed from 1. Filling by content
 * first checks that the content has enough placeholders, then inserts each value in order. After a
 * print that does not store a template, the connection is closed unless continuous printing is on.
 */
using Android.Content;
using Android.OS;
using Java.Net;
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device.Helpers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Printing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Multi.QrCode.Internal;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    /// <inheritdoc/>
    public class ZebraPrinterPluginV3 : ZebraPrinterPlugin
    {
        /// <summary>
        /// An empty field. Values are inserted between its ^FD and ^FS parts.
        /// </summary>
        private const string PlaceHolder = "^FD^FS";
        /// <inheritdoc/>
        public ZebraPrinterPluginV3(string bluetoothAddress, PrinterLanguage printerLanguage, bool continuousPrint) :
            base(bluetoothAddress, printerLanguage, false)
        {
            ContinuousPrint = continuousPrint;
        }

        ///<inheritdoc/>
        public async override Task<bool> PrintFormattedDocument(string formatFileName, string fileContent, string[] formatVariables, bool saveOnPrinter)
        {
            if (CheckPrinterLanguage(Connection) && CheckPrinterStatus())
            {
                // Storing sends the content as-is and clears the cached list of stored names so it
                // is not reused, then returns true. The connection is not closed on this path.
                if (saveOnPrinter)
                {
                    StoredFileNamesOnPrinter?.Clear();
                    Connection.Write(Encoding.ASCII.GetBytes(fileContent));
                    return true;
                }

                if (!string.IsNullOrEmpty(formatFileName))
                {
                    // Stored names are matched by suffix, so a short formatFileName can match any
                    // stored path that ends with it; the first match is used.
                    var fileName = StoredFileNamesOnPrinter?.FirstOrDefault(r => r.EndsWith(formatFileName));
                    if (string.IsNullOrEmpty(fileName))
                    {
                        ServiceRegistry.RequestService<INotificationService>()?.ShowNotification(
                            LocaleHelper.GetMessage(new List<DynamicControlMessage>
                            {
                                new DynamicControlMessage()
                                {
                                    Caption = "Error",
                                    Message= $"Cannot find template {formatFileName} on a printer."
                                }
                            }, null));
                        return false;
                    }

                    var variables = new Dictionary<int, string>();
                    // Value i goes under key i + 1, so the first array entry fills field number 1
                    // of the stored format.
                    for (int i = 0; i < formatVariables.Length; i++)
                    {
                        variables.Add(i + 1, formatVariables[i]);
                    }
                    try
                    {
                        PrintFormat(fileName, variables);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    // Both this check and AddValueToFormat expect placeholders in the same order
                    // as formatVariables.
                    if (!DoesPlaceFolderCountMatch(fileContent, formatVariables.Length))
                    {
                        ServiceRegistry.RequestService<INotificationService>()?.ShowNotification(
                            LocaleHelper.GetMessage(new List<DynamicControlMessage>
                            {
                                new DynamicControlMessage()
                                {
                                    Caption = "Error",
                                    Message= $"Passed variables count does not match place holder count"
                                }
                            }, null));
                        return false;
                    }
                    else
                    {
                        var data = AddValueToFormat(fileContent, formatVariables);
                        Connection.Write(Encoding.ASCII.GetBytes(data));
                    }
                }

                // A template that was filled and sent leaves the connection open only when
                // ContinuousPrint is set.
                if (!ContinuousPrint && Connection?.IsConnected == true)
                {
                    Connection.Close();
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// purpose of this method is to print a stored format on the printer
        /// zpl file containing form
        /// variables to pass to the label. 1st variable will replace ^FN # read in the zpl. 2nd Variable will replace ^FN 2, and so on
        /// </summary>
        /// <param name="fileName">Name of file to retrieve from printer E:SAMPLE,ZPL</param>
        /// <param name="variables">Map of variables to pass to the form.</param>
        private void PrintFormat(string fileName, Dictionary<int, string> variables)
        {
            try
            {
                ((IFormatUtil)Printer).PrintStoredFormat(fileName, variables);
            }
            catch (Exception e)
            {
                // The error is logged and rethrown, so PrintFormattedDocument catches it and
                // returns false.
                ServiceRegistry.RequestInstance<ILoggingHandler>()?.LogMessage(LoggingLevel.Info, e.Message);
                throw;
            }
        }

        /// <summary>
        /// Counts placeholders one after another from the end of the last match, ignoring case, and
        /// stops once numOfVariables are found. Content with more placeholders than values still
        /// passes, and zero values always pass.
        /// </summary>
        private bool DoesPlaceFolderCountMatch(string fileContent, int numOfVariables)
        {
            int placeFolderCount = 0;
            int lastIndex = 0;
            for (int i = 0; i < numOfVariables; i++)
            {
                if(lastIndex >= fileContent.Length)
                    break;

                int posOfPlaceFolder = fileContent.Substring(lastIndex, fileContent.Length - lastIndex).IndexOf(PlaceHolder,StringComparison.OrdinalIgnoreCase);

                if (posOfPlaceFolder == -1)
                    break;
                else
                {
                    placeFolderCount++;
                    lastIndex += posOfPlaceFolder + PlaceHolder.Length;
                }
            }

            return placeFolderCount == numOfVariables;
        }

        private string AddValueToFormat(string fileContent, string[] formatVariables)
        {
            var searchStart = 0;
            for (int i = 1; i < formatVariables.Length + 1; i++)
            {
                var posOfPlaceFolder = fileContent.IndexOf(PlaceHolder, searchStart, StringComparison.OrdinalIgnoreCase);
                // Inserting at offset 3 puts the value between "^FD" and "^FS". For example,
                // "^FD^FS" with "ABC" becomes "^FDABC^FS". The next search starts after the
                // inserted value and the placeholder, so the same field is not filled twice.
                fileContent = fileContent.Insert(posOfPlaceFolder + 3, formatVariables[i-1]);
                searchStart = posOfPlaceFolder + PlaceHolder.Length + formatVariables[i-1].Length;
            }
            return fileContent;
        }
    }
}
