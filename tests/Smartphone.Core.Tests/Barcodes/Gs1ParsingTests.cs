using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Framework.BarcodeParsing;
using Xunit;

namespace Smartphone.Core.Tests.Barcodes
{
    public class Gs1ParsingTests
    {
        private static Dictionary<string, string> Parse(string barcode) =>
            new GS1BarcodeAIParser().ParseBarcode(barcode).ToDictionary(ai => ai.Definition.AI, ai => ai.Value);

        [Fact]
        public void FixedLengthAisNeedNoSeparatorAndAVariableLengthOneEndsAtTheGroupSeparator()
        {
            // symbology identifier ]C1, GTIN, batch ended by GS, expiry, net weight in kg with 3 decimals
            var ais = Parse("]C1" + "0109501101530003" + "10ABC123\u001D" + "17251231" + "3103000150");

            Assert.Equal("09501101530003", ais["01"]);
            Assert.Equal("ABC123", ais["10"]);
            Assert.Equal("251231", ais["17"]);
            Assert.Equal("000150", ais["310n"]);
        }

        [Fact]
        public void AValueOfTheWrongLengthIsDroppedAndAnUnknownOrCutShortAiEndsTheParse()
        {
            // a 21-character batch is too long; 88 is no AI; an expiry of four digits is cut short
            Assert.Equal(new[] { "01" }, Parse("10" + new string('X', 21) + "\u001D" + "0109501101530003").Keys);
            Assert.Equal(new[] { "01" }, Parse("0109501101530003" + "88XYZ").Keys);
            Assert.Empty(Parse("171231"));
        }
    }
}
