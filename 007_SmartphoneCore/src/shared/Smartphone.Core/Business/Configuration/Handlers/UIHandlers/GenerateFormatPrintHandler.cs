/*
 * Prints a formatted document through the generic PDF provider from a template file name, a
 * content string and field values read from the context. Field values are collected first; then
 * the content property may override the configured content, and everything goes to
 * PrintFormattedDocument with the continuous-print flag. Returns false only when no provider is
 * registered.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GenerateFormatPrintHandler : SharedActionHandler
    {
        public string TemplateFileName { get; set; }

        public string FileContentProperty { get; set; }

        public string FileContent { get; set; }

        public string[] DataFields { get; set; }

        public bool ContinuousPrint { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            IGenericPdfProvider pdfProvider = ServiceRegistry.RequestService<IGenericPdfProvider>();
            if (pdfProvider != null)
            {
                var data = new List<string>();
                // Get the main fields from the data bag.
                if (DataFields != null)
                {
                    // The array passed on keeps the order of DataFields, e.g. fields ["A","B"]
                    // give the string of A's value followed by the string of B's value.
                    foreach (var df in DataFields)
                    {
                        var val = context.GetProperty(df, ContextSource);
                        data.Add(val.ToString());
                    }
                }

                // If there is a file content property 
                if (!string.IsNullOrEmpty(FileContentProperty))
                {
                    var tmpContent = context.GetProperty(FileContentProperty, ContextSource, false);
                    // Only a non-empty value replaces FileContent, and it is written to the
                    // handler's own property, so it stays in place for later runs of this
                    // instance.
                    if(tmpContent != null && !string.IsNullOrEmpty(tmpContent.ToString()))
                        FileContent = tmpContent.ToString();
                }

                await pdfProvider.PrintFormattedDocument(TemplateFileName, FileContent, data.ToArray(), false, ContinuousPrint);
                return true;
            }

            return false;
        }
    }
}
