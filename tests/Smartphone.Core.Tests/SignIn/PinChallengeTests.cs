using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Generators;
using Smartphone.Core.Business.Configuration.Util;
using Xunit;

namespace Smartphone.Core.Tests.SignIn
{
    /// <summary>The PIN challenge of the sign-in page: a four digit challenge, and only the response computed from it passes EvaluateHashCondition.</summary>
    public class PinChallengeTests
    {
        [Fact]
        public void TheResponseComputedFromTheChallengeIsAcceptedAndAnyOtherRefused()
        {
            var challenge = new PinChallengeValueGenerator().GetValue(null).ToString();
            Assert.InRange(int.Parse(challenge), 1000, 9999);

            var condition = new EvaluateHashCondition { ComparisonValue = challenge };
            var response = PinChallengeAlgorithm.Hash(challenge);

            Assert.True(condition.Evaluate(null, response));
            Assert.False(condition.Evaluate(null, ((int.Parse(response) + 1) % 10000).ToString("D4")));
        }
    }
}
