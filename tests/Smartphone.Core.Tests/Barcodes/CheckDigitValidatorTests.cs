using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Xunit;

namespace Smartphone.Core.Tests.Barcodes
{
    public class CheckDigitValidatorTests
    {
        // The validator takes its algorithm from the CheckDigitFactory that ServiceRegistry wires in.
        [Theory]
        [InlineData(BarcodeMaskCheckDigitType.Sscc, "(00)106141411234567897", "(00)106141411234567891")]
        [InlineData(BarcodeMaskCheckDigitType.UpuInternational, "RR473124829GB", "RR473124828GB")]
        [InlineData(BarcodeMaskCheckDigitType.Mod7, "1234564", "1234565")]
        [InlineData(BarcodeMaskCheckDigitType.Upca, "036000291452", "036000291457")]
        [InlineData(BarcodeMaskCheckDigitType.EanUcc13, "4006381333931", "4006381333937")]
        [InlineData(BarcodeMaskCheckDigitType.Modulus11, "1234567892", "1234567893")]
        [InlineData(BarcodeMaskCheckDigitType.Elads, "79927398713", "79927398710")]
        [InlineData(BarcodeMaskCheckDigitType.Verhoeff, "2363", "2365")]
        public void AcceptsTheRightCheckDigitAndRejectsAWrongOne(BarcodeMaskCheckDigitType type, string good, string bad)
        {
            var validator = new CheckDigitValidator { CheckDigitType = type };

            Assert.True(validator.Evaluate(good));
            Assert.False(validator.Evaluate(bad));
        }

        [Fact]
        public void UpuItemWithoutItsCheckDigitIsRejected()
        {
            var validator = new CheckDigitValidator { CheckDigitType = BarcodeMaskCheckDigitType.UpuInternational };

            Assert.False(validator.Evaluate("RR47312482GB"));
        }
    }
}
