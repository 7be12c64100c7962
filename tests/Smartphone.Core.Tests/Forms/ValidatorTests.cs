using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Validators;
using Xunit;

namespace Smartphone.Core.Tests.Forms
{
    public class ValidatorTests
    {
        // (the check digit validator has its own tests under Barcodes)
        public static TheoryData<IValidator, object, object> Validators => new TheoryData<IValidator, object, object>
        {
            { new StringLengthValidator(2, 20), "Al", "A" },
            { new MinMaxValidator(1, 10), "10", "11" },
            { new MinMaxValidator(1, 10) { Outside = true }, "12", "5" },
            { new MinMaxValidator(0, 10) { BlankEqualsZero = true }, "", "x" },
            { new FloatMinMaxValidator(0.5, 50), "2.5", "0.1" },
            { new AnyDataValidator(), "x", "" },
            { new CombinedValidator { Validators = new List<IValidator> { new AnyDataValidator(), new StringLengthValidator(4, 8) } }, "AB12", "AB" },
        };

        [Theory]
        [MemberData(nameof(Validators))]
        public void EachValidatorAcceptsAValueInItsRuleAndRefusesOneOutside(IValidator validator, object accepted, object refused)
        {
            Assert.True(validator.Evaluate(accepted));
            Assert.False(validator.Evaluate(refused));
        }

        [Fact]
        public void TheMessagesNameTheFieldAndTheRule()
        {
            Assert.Equal("The value for Name must be between 2 and 20 characters long", new StringLengthValidator(2, 20) { FriendlyName = "Name" }.ErrorMessages[0].Message);
            Assert.Equal("The value for Quantity must be between 1 and 10", new MinMaxValidator(1, 10) { FriendlyName = "Quantity" }.ErrorMessages[0].Message);
            Assert.Equal("The value for Weight must be at least 0.5", new FloatMinMaxValidator(0.5, double.MaxValue) { FriendlyName = "Weight" }.ErrorMessages[0].Message);
        }
    }
}
