/*
 * Produces PDFs from the generic PDF provider, either from formatter lists (GeneratePdfHandler) or
 * from page definitions (GenerateFlexiPdfHandler). Both take the same path: check storage
 * permission when printing is suppressed, read the target file name from the context, build page
 * options with 580 by 750 fallbacks, and call the provider with SuppressPrinting. The Build
 * variants only turn SuppressPrinting on, which also turns on the permission check. Each returns
 * false when there is no provider, when permission is refused or when the file name resolves to
 * null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Printing;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GeneratePdfHandler : SharedActionHandler
    {
        /// <summary>
        /// Formatters starts as an empty list, so with none configured the provider receives an
        /// empty operation list.
        /// </summary>
        public GeneratePdfHandler()
        {
            this.Formatters = new List<IFormatOperation>();
            PageWidth = 580;
            PageHeight = 750;
        }

        public string FileNameProperty { get; set; }

        public List<IFormatOperation> Formatters { get; set; }

        /// <summary>
        /// Width and height are nullable; a null set through configuration falls back at call time
        /// to the same 580 and 750 that the constructor sets.
        /// </summary>
        public int? PageWidth { get; set; }

        public int? PageHeight { get; set; }

        public string AndroidFont { get; set; }

        public string iOSFont { get; set; }

        public float? FontSize { get; set; }

        public float? TopMargin { get; set; }

        public float? BottomMargin { get; set; }

        public float? LeftMargin { get; set; }

        public float? RightMargin { get; set; }

        public bool SuppressPrinting { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            IGenericPdfProvider pdf = ServiceRegistry.RequestService<IGenericPdfProvider>();
            if (pdf != null)
            {
                // Verify we have permission to write...
                IPermissionProvider permProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                // Storage permission is requested only when SuppressPrinting is set; a printing
                // run skips it, and so does a missing permission provider.
                if (permProvider != null && SuppressPrinting)
                {
                    var permResult = await permProvider.AssertPermission(PermissionCode.Storage, true);
                    if (!permResult)
                        return false;
                }

                // A null file name ends the run with false before any formatter is executed.
                var fileName = context.GetProperty(FileNameProperty, ContextSource);
                if (fileName != null)
                {
                    var targetFile = fileName.ToString();

                    var printOperations = new List<IPrintOperation>();

                    // Get the formatting instructions by executing all the IFormatters included in the handler
                    foreach (var field in Formatters)
                    {
                        // Operations are appended in formatter order, so the order of the
                        // Formatters list sets the order of the operations.
                        printOperations.AddRange(field.GeneratePrintOperations(context));
                    }

                    // Send the formatted document to printer or to the mobile client depending on the device
                    await pdf.GeneratePdf(targetFile, new PageOptions() { Height = PageHeight ?? 750, Width = PageWidth ?? 580, AndroidFont = AndroidFont, iOSFont = iOSFont, FontSize = FontSize, TopMargin = TopMargin, BottomMargin = BottomMargin, LeftMargin = LeftMargin, RightMargin = RightMargin }, printOperations, SuppressPrinting, false);

                    return true;
                }

                return false;
            }

            return false;
        }
    }

    public class GenerateFlexiPdfHandler : SharedActionHandler
    {
        /// <summary>
        /// Has no Formatters; its content comes from PageDefinitions, which is passed to the
        /// provider unchanged, still null if it was never set.
        /// </summary>
        public GenerateFlexiPdfHandler()
        {
            PageWidth = 580;
            PageHeight = 750;
        }

        public string FileNameProperty { get; set; }

        public List<FlexiPageDefinition> PageDefinitions { get; set; }

        public int? PageWidth { get; set; }

        public int? PageHeight { get; set; }

        public string AndroidFont { get; set; }

        public string iOSFont { get; set; }

        public float? FontSize { get; set; }

        public float? TopMargin { get; set; }

        public float? BottomMargin { get; set; }

        public float? LeftMargin { get; set; }

        public float? RightMargin { get; set; }

        public bool SuppressPrinting { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            IGenericPdfProvider pdf = ServiceRegistry.RequestService<IGenericPdfProvider>();
            if (pdf != null)
            {
                // Verify we have permission to write...
                IPermissionProvider permProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permProvider != null && SuppressPrinting)
                {
                    var permResult = await permProvider.AssertPermission(PermissionCode.Storage, true);
                    if (!permResult)
                        return false;
                }

                var fileName = context.GetProperty(FileNameProperty, ContextSource);
                if (fileName != null)
                {
                    var targetFile = fileName.ToString();

                    // Send the formatted document to printer or to the mobile client depending on the device
                    await pdf.GenerateFlexiPdf(targetFile, new PageOptions() { Height = PageHeight ?? 750, Width = PageWidth ?? 580, AndroidFont = AndroidFont, iOSFont = iOSFont, FontSize = FontSize, TopMargin = TopMargin, BottomMargin = BottomMargin, LeftMargin = LeftMargin, RightMargin = RightMargin }, PageDefinitions, SuppressPrinting);

                    return true;
                }

                return false;
            }

            return false;
        }
    }

    /// <summary>
    /// Setting SuppressPrinting here means that, by default, the permission check runs and the
    /// provider is called with printing suppressed.
    /// </summary>
    public class BuildPdfHandler : GeneratePdfHandler
    {
        public BuildPdfHandler()
        {
            SuppressPrinting = true;
        }
    }

    /// <summary>
    /// Does for the flexi handler what BuildPdfHandler does for the formatter handler.
    /// </summary>
    public class BuildFlexiPdfHandler : GenerateFlexiPdfHandler
    {
        public BuildFlexiPdfHandler()
        {
            SuppressPrinting = true;
        }
    }
}
