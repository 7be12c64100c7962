/*
 * Plain data records for individual print steps, produced by the format operations from
 * configuration and context values. They carry no behaviour; the code consuming the
 * IPrintOperation sequence decides how text, spacing, images, signatures and barcodes are drawn.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using System.Linq;

namespace Smartphone.Core.Framework.Printing
{
    public class PrintStringOperation : IPrintOperation
    {
        public string Text { get; set; }

        public float? FontSize { get; set; }

        public bool Center { get; set; }

        public bool Right { get; set; }

        public bool SameLine { get; set; }
    }

    public class PrintNewLineOperation : IPrintOperation
    {
        public float? FontSize { get; set; }
    }

    public class PrintWhitespaceOperation : IPrintOperation
    {
        /// <summary>
        /// The number of lines to go down from the current line (1 = new line)
        /// </summary>
        public float Height { get; set; }
    }

    public class PrintImageOperation : IPrintOperation
    {
        //Dynamic image retrieval from resource
        public string ResourceName { get; set; }

        //Specific image configuration
        public DynamicImageControl ImageConfig { get; set; }

        public int? MaxHeight { get; set; }
    }

    public class PrintSignatureOperation : IPrintOperation
    {
        /// <summary>
        /// Holds the ToString form of the context property named by FormatSignatureOperation.
        /// </summary>
        public string SignaturePoints { get; set; }
    }

    public class PrintBarcodeOperation : IPrintOperation
    {
        public string Barcode { get; set; }
        public int? MaxHeight { get; set; }
        /// <summary>
        /// Both limits are copied unchanged from the format operations and may be null.
        /// </summary>
        public int? PercentageWidth { get; set; }
    }
}
