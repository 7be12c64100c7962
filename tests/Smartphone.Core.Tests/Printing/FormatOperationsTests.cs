using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Printing;
using Xunit;

namespace Smartphone.Core.Tests.Printing
{
    /// <summary>The formatters a PDF or mobile print handler runs over the page's properties: the print operations they give.</summary>
    [Collection("ServiceRegistry")]
    public class FormatOperationsTests
    {
        private readonly EvaluationContext _context;

        public FormatOperationsTests()
        {
            var config = new DynamicProcessConfig
            {
                ProcessConfigId = "Printing",
                Processes = new List<DynamicProcess> { new DynamicProcess { ProcessId = "Printing", DestinationPageId = "Page" } },
                Pages = new List<DynamicPage> { new DynamicPage { PageId = "Page" } }
            };
            var process = new Process(config, null);
            process.PropertyBag.UpdateBag("Lines", JArray.Parse("[{\"Item\":\"Bolts M8 zinc plated\",\"Qty\":\"12\",\"Code\":\"B8\"},{\"Item\":\"Nuts\",\"Code\":\"N8\"},{\"Item\":\"Washers\"}]"));
            _context = EvaluationContext.Create(process);
        }

        private static string[] Texts(IEnumerable<IPrintOperation> operations) =>
            operations.Select(o => o is PrintStringOperation s ? s.Text : o is PrintBarcodeOperation b ? "|" + b.Barcode + "|" : o is PrintWhitespaceOperation w ? "_" + w.Height : o == null ? "null" : o.GetType().Name).ToArray();

        [Fact]
        public void AColumnListLaysEachItemOutInTheColumnsWidthsUnderItsHeadings()
        {
            var columns = new FormattedColumnListPropertyOperation
            {
                ListProperty = "Lines",
                Columns = new List<Tuple<int, string>> { Tuple.Create(10, "Item"), Tuple.Create(4, "Qty") },
                Headings = new List<string> { "Item", "Qty" },
                DisplaySeparatorUnderHeading = true
            };

            // a value as wide as its column or wider is cut to one less than the width; a missing one is blank
            Assert.Equal(new[] { "Item      Qty ", "==============", "Bolts M8  12  ", "Nuts          ", "Washers       ", "_1" }, Texts(columns.GeneratePrintOperations(_context)));

            // without a list only the closing whitespace is left
            columns.ListProperty = "None";
            Assert.Equal(new[] { "_1" }, Texts(columns.GeneratePrintOperations(_context)));
        }

        [Fact]
        public void TheListFormattersGiveALineForEachItemsValue()
        {
            var rows = new FormattedRowListPropertyOperation { ListProperty = "Lines", Properties = new List<string> { "Item", "Qty" } };
            Assert.Equal(new[] { "Bolts M8 zinc plated", "12", "Nuts", "", "Washers", "", "null" }, Texts(rows.GeneratePrintOperations(_context)));

            // a path that an item lacks gives no line for it
            var paths = new FormatListPropertyOperation { ListProperty = "Lines", Path = "Qty" };
            Assert.Equal(new[] { "12", "null" }, Texts(paths.GeneratePrintOperations(_context)));

            var generated = new FormatGeneratedListPropertyOperation { ListProperty = "Lines", Generator = new BaggedPropertyGenerator { PropertyName = "Item", RetrievePropertyFromCurrentItem = true } };
            Assert.Equal(new[] { "Bolts M8 zinc plated", "Nuts", "Washers", "null" }, Texts(generated.GeneratePrintOperations(_context)));
        }

        [Fact]
        public void ABarcodeListGivesEachItemsBarcodeWithItsTextAndSeparator()
        {
            var barcodes = new FormatBarcodeListOperation { ListProperty = "Lines", BarcodeProperty = "Code", PrintBarcodeText = true, SeparatorSpace = 5 };
            Assert.Equal(new[] { "|B8|", "B8", "_5", "|N8|", "N8", "_5", "null" }, Texts(barcodes.GeneratePrintOperations(_context)));

            // the text may come from another property of the item
            barcodes.BarcodeLabelProperty = "Item";
            barcodes.SeparatorSpace = null;
            Assert.Equal(new[] { "|B8|", "Bolts M8 zinc plated", "|N8|", "Nuts", "null" }, Texts(barcodes.GeneratePrintOperations(_context)));
        }

        [Fact]
        public void APropertyFormatterGivesNothingForAPropertyWithoutAValue()
        {
            _context.UpdateBag(EvaluationContextSource.Bag, "Customer", "Acme Stores");
            var customer = new FormatGeneratedPropertyOperation { Generator = new BaggedPropertyGenerator { PropertyName = "Customer" }, Center = true, SameLine = true };
            var line = Assert.IsType<PrintStringOperation>(customer.GeneratePrintOperations(_context).Single());
            Assert.Equal("Acme Stores", line.Text);
            Assert.True(line.Center && line.SameLine);
            Assert.Equal("|Acme Stores|", Texts(new FormatBarcodeOperation { PropertyName = "Customer" }.GeneratePrintOperations(_context)).Single());

            Assert.Null(new FormatGeneratedPropertyOperation { Generator = new BaggedPropertyGenerator { PropertyName = "Missing" } }.GeneratePrintOperations(_context));
            Assert.Null(new FormatBarcodeOperation { PropertyName = "Missing" }.GeneratePrintOperations(_context));
            Assert.Null(new FormatSignatureOperation { PropertyName = "Missing" }.GeneratePrintOperations(_context));
        }
    }
}
