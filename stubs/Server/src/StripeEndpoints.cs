// Stand-in for Stripe's API (https://api.stripe.com): card tokens, POST v1/tokens, as Stripe.net asks for them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// POST v1/tokens with "Authorization: Bearer &lt;publishable or secret key&gt;" and the x-www-form-urlencoded fields
    /// card[number], card[exp_month], card[exp_year] and card[cvc]: a token ({"id": "tok_…", "object": "token", "card": {…}})
    /// for a card whose number passes the Luhn check and whose expiry has not passed; otherwise Stripe's error shape,
    /// {"error": {"type", "code", "message", "param"}}: 401 for a missing or malformed key, 400 for a missing field,
    /// 402 card_error for a card Stripe refuses. Nothing is kept: a token is made for each request.
    /// </summary>
    public static class StripeEndpoints
    {
        private static readonly Regex Key = new Regex(@"^(pk|sk|rk)_(test|live)_\w+$");

        public static void Map(Router router)
        {
            router.Map("POST", "v1/tokens", CreateToken);
        }

        private static Response CreateToken(Request request)
        {
            var header = request.Header("Authorization") ?? string.Empty;
            var key = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
            if (key == null)
            {
                return Error(401, "invalid_request_error", null, "You did not provide an API key. You need to provide your API key in the Authorization header, using Bearer auth.", null);
            }
            if (!Key.IsMatch(key))
            {
                return Error(401, "invalid_request_error", null, $"Invalid API Key provided: {key.Substring(0, Math.Min(8, key.Length))}****", null);
            }

            var form = request.Form();
            foreach (var field in new[] { "number", "exp_month", "exp_year" })
            {
                if (string.IsNullOrEmpty(form.GetValueOrDefault($"card[{field}]")))
                {
                    return Error(400, "invalid_request_error", "parameter_missing", $"Missing required param: card[{field}].", $"card[{field}]");
                }
            }

            var number = form["card[number]"];
            if (!Luhn(number))
            {
                return Error(402, "card_error", "incorrect_number", "Your card number is incorrect.", "number");
            }
            if (!int.TryParse(form["card[exp_month]"], out var month) || month < 1 || month > 12)
            {
                return Error(402, "card_error", "invalid_expiry_month", "Your card's expiration month is invalid.", "exp_month");
            }
            if (!int.TryParse(form["card[exp_year]"], out var year) || year < 0)
            {
                return Error(402, "card_error", "invalid_expiry_year", "Your card's expiration year is invalid.", "exp_year");
            }
            year = year < 100 ? 2000 + year : year;
            var now = DateTime.UtcNow;
            if (year < now.Year)
            {
                return Error(402, "card_error", "invalid_expiry_year", "Your card's expiration year is invalid.", "exp_year");
            }
            if (year == now.Year && month < now.Month)
            {
                return Error(402, "card_error", "invalid_expiry_month", "Your card's expiration month is invalid.", "exp_month");
            }
            var cvc = form.GetValueOrDefault("card[cvc]");
            if (cvc != null && !Regex.IsMatch(cvc, @"^\d{3,4}$"))
            {
                return Error(402, "card_error", "invalid_cvc", "Your card's security code is invalid.", "cvc");
            }

            return Response.Ok(new JsonObject
            {
                ["id"] = "tok_" + Guid.NewGuid().ToString("N").Substring(0, 24),
                ["object"] = "token",
                ["card"] = new JsonObject
                {
                    ["id"] = "card_" + Guid.NewGuid().ToString("N").Substring(0, 24),
                    ["object"] = "card",
                    ["brand"] = number.StartsWith("4") ? "Visa" : Regex.IsMatch(number, "^(5[1-5]|2[2-7])") ? "MasterCard" : Regex.IsMatch(number, "^3[47]") ? "American Express" : "Unknown",
                    ["exp_month"] = month,
                    ["exp_year"] = year,
                    ["last4"] = number.Substring(number.Length - 4),
                    ["cvc_check"] = cvc == null ? null : "unchecked"
                },
                ["created"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["livemode"] = key.Contains("_live_"),
                ["type"] = "card",
                ["used"] = false
            });
        }

        /// <summary>12 to 19 digits whose Luhn sum (every second digit from the right doubled) ends in 0.</summary>
        private static bool Luhn(string number)
        {
            if (!Regex.IsMatch(number, @"^\d{12,19}$"))
            {
                return false;
            }
            var sum = number.Reverse().Select((c, i) => (c - '0') * (i % 2 == 1 ? 2 : 1)).Sum(d => d > 9 ? d - 9 : d);
            return sum % 10 == 0;
        }

        private static Response Error(int status, string type, string code, string message, string param)
        {
            var error = new JsonObject { ["type"] = type, ["message"] = message };
            if (code != null)
            {
                error["code"] = code;
                error["param"] = param;
            }
            return new Response(status, new JsonObject { ["error"] = error });
        }
    }
}
