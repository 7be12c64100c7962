/*
 * Builds a Stripe card token from a JSON string of card fields and returns its id. It returns null
 * when any field or the key is missing, or when the expiry does not parse to a nonzero number. In
 * test mode a fixed card number replaces the parsed one, while the other fields still come from
 * the JSON, so malformed JSON throws in either mode.
 */
namespace Smartphone.Core.Framework
{
    using Newtonsoft.Json.Linq;
    using Stripe;

    public class StripeCardPaymentProvider
        : IPaymentProvider
    {
        public string CreateToken(string cardDetails, bool testmode, string publicKey)
        {
            string token = null;

            object numberObj = testmode ? "4242424242424242" : JObject.Parse(cardDetails)["Number"];
            object expiryMonthObj = JObject.Parse(cardDetails)["ExpiryMonth"];
            object expiryYearObj = JObject.Parse(cardDetails)["ExpiryYear"];
            object cvvObj = JObject.Parse(cardDetails)["Cvv"];

            string number = numberObj == null ? null : numberObj.ToString();
            string expiryMonth = expiryMonthObj == null ? null : expiryMonthObj.ToString();
            string expiryYear = expiryYearObj == null ? null : expiryYearObj.ToString();
            string cvv = cvvObj == null ? null : cvvObj.ToString();

            if (!string.IsNullOrEmpty(number) &&
                !string.IsNullOrEmpty(expiryMonth) &&
                !string.IsNullOrEmpty(expiryYear) &&
                !string.IsNullOrEmpty(cvv) &&
                !string.IsNullOrEmpty(publicKey))
            {
                // Sets the API key for the whole Stripe library, not just for this call.
                StripeConfiguration.SetApiKey(publicKey);

                long expMonth;
                // A failed parse leaves 0, which the check below rejects; for example, ExpiryMonth
                // "07" gives 7 and is sent as "7".
                long.TryParse(expiryMonth, out expMonth);

                long expYear;
                long.TryParse(expiryYear, out expYear);

                if (expMonth != 0 && expYear != 0)
                {
                    var createResource = new TokenCreateOptions
                    {
                        Card = new TokenCardOptions
                        {
                            Number = number,
                            ExpMonth = expMonth.ToString(),
                            ExpYear = expYear.ToString(),
                            Cvc = cvv
                        }
                    };

                    var service = new TokenService();
                    // Errors from the Stripe call are not caught here and reach the caller.
                    token = service.Create(createResource).Id;
                }
            }

            return token;
        }
    }
}
