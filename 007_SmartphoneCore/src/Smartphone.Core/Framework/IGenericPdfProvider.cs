/*
 * Contract for building PDFs and printing. GeneratePdf takes print operations, GenerateFlexiPdf
 * takes flexi page definitions, and PrintFormattedDocument prints a template with format
 * variables. ClosePrinterConnection is its own async call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IGenericPdfProvider
    {
        /// <summary>
        /// The operations can come straight from IFormatOperation.GeneratePrintOperations.
        /// suppressPrinting and newMobileFormat both default to false, and the task yields a
        /// string.
        /// </summary>
        Task<string> GeneratePdf(
            string fileName,
            PageOptions pageOptions,
            IEnumerable<IPrintOperation> operations,
            bool suppressPrinting = false,
            bool newMobileFormat = false);

        Task<bool> PrintFormattedDocument(string templateName, string fileContent, string[] formatVariables, bool saveOnPrinter, bool continuousPrint = false);
        Task<string> GenerateFlexiPdf(string fileName, PageOptions pageOptions, List<Printing.FlexiPageDefinition> pageDefs, bool suppressPrinting = false);
        Task<bool> ClosePrinterConnection();
    }
}
