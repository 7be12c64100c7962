using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SaveOrUpdateFormatPrintFileHandler : SharedActionHandler
    {
        public string TemplateFileName { get; set; }
        public string FileContent { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var managementPdfProvider = ServiceRegistry.RequestService<IGenericPdfProvider>();
            if (managementPdfProvider != null)
            {
                // The remaining arguments, a null third value and the flags true and false, are
                // the same on every call from this handler.
                await managementPdfProvider.PrintFormattedDocument(TemplateFileName, FileContent, null, true, false);
                return true;
            }

            return false;
        }
    }
}
