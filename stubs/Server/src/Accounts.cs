// Stand-in for the app's backend server (provisioning / configuration service): the clients, customers and users it knows, and the bearer tokens it issues.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Server
{
    /// <summary>
    /// A customer's user, the applications (by name) that the user may use, and the user's replacement values.
    /// </summary>
    public sealed class Account
    {
        public string Customer { get; set; }

        public string User { get; set; }

        /// <summary>The password of the messaging service's sign-in (api/auth/token); a user without one cannot sign in there.</summary>
        public string Password { get; set; }

        public List<string> Applications { get; set; } = new List<string>();

        /// <summary>The user's own replacements (a printer's name, say), made over the application's in the configuration the user gets.</summary>
        public Dictionary<string, string> Replacements { get; set; } = new Dictionary<string, string>();

        public bool MayUse(string application) => Applications.Contains(application, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The users file: the client secrets of the app's two provisioning clients and the accounts.
    /// Tokens live in memory for <see cref="TokenLifetime"/>; a restarted server knows none of them.
    /// </summary>
    public sealed class Accounts
    {
        public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        private readonly ConcurrentDictionary<string, (Account Account, DateTimeOffset Expires)> _tokens = new ConcurrentDictionary<string, (Account, DateTimeOffset)>();

        public List<string> Clients { get; set; } = new List<string>();

        public List<Account> Users { get; set; } = new List<Account>();

        public static Accounts Load(string file)
        {
            return JsonSerializer.Deserialize<Accounts>(File.ReadAllText(file), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }

        public bool IsClient(string secret) => secret != null && Clients.Contains(secret);

        /// <summary>The account of a customer's user; names are matched without regard to case.</summary>
        public Account Find(string customer, string user)
        {
            return Users.FirstOrDefault(a => string.Equals(a.Customer, customer, StringComparison.OrdinalIgnoreCase)
                && string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The account of a user of any customer whose password is the one given (the messaging service's password grant).</summary>
        public Account SignIn(string user, string password)
        {
            return Users.FirstOrDefault(a => string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase)
                && a.Password != null && a.Password == password);
        }

        public string IssueToken(Account account) => Keep(Guid.NewGuid().ToString("N"), account);

        /// <summary>Makes <paramref name="token"/> a bearer token of the account for <see cref="TokenLifetime"/>.</summary>
        public string Keep(string token, Account account)
        {
            _tokens[token] = (account, DateTimeOffset.UtcNow + TokenLifetime);
            return token;
        }

        public void Revoke(string token) => _tokens.TryRemove(token, out _);

        /// <summary>
        /// The account whose bearer token the request carries, or null with the refusal to send: 401 with
        /// "WWW-Authenticate: Bearer", and error="invalid_token" when the token is unknown or expired (the app then drops it).
        /// </summary>
        public Account Authorize(Request request, out Response refusal)
        {
            refusal = null;
            var header = request.Header("Authorization");
            if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                refusal = Response.Error(401, "invalid_request", "A bearer token is required");
                refusal.Headers["WWW-Authenticate"] = "Bearer";
                return null;
            }

            if (_tokens.TryGetValue(header.Substring(7).Trim(), out var issued) && issued.Expires > DateTimeOffset.UtcNow)
            {
                return issued.Account;
            }

            refusal = Response.Error(401, "invalid_token", "The access token is unknown or has expired");
            refusal.Headers["WWW-Authenticate"] = "Bearer error=\"invalid_token\"";
            return null;
        }
    }
}
