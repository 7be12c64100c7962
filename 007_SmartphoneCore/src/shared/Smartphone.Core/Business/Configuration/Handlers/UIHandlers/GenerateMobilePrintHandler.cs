/*
 * Prints a narrow mobile document by running every configured formatter against the context and
 * sending the collected print operations to the generic PDF provider, with an empty file name and
 * the last flag set to true. The constructor sets a width of 75 and margins of -1, but only the
 * width, Android font, font size and left margin reach the page options.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Printing;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GenerateMobilePrintHandler : GeneratePdfHandler
    {
        public GenerateMobilePrintHandler()
        {
            this.Formatters = new List<IFormatOperation>();
            PageWidth = 75;
            TopMargin = -1;
            BottomMargin = -1;
            LeftMargin = -1;
            RightMargin = -1;
        }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Unlike the base handler, there is no permission check and no file name property is
            // read; false is returned only when no provider is registered.
            IGenericPdfProvider pdfProvider = ServiceRegistry.RequestService<IGenericPdfProvider>();
            if (pdfProvider != null)
            {
                var printOperations = new List<IPrintOperation>();

                // Get the formatting instructions by executing all the IFormatters included in the handler
                foreach (var field in Formatters)
                {
                    printOperations.AddRange(field.GeneratePrintOperations(context));
                }

                // Send the formatted document to printer or to the mobile client depending on the device
                await pdfProvider.GeneratePdf(string.Empty, new PageOptions() { Width = PageWidth ?? 75, AndroidFont = AndroidFont, FontSize = FontSize, LeftMargin = LeftMargin }, printOperations, SuppressPrinting, true);

                return true;
            }

            return false;
        }
    }
}
