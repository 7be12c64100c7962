// Stand-in for the app's backend server (messaging service): the tokens of its OAuth2 token endpoint, signed JSON web tokens.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// The tokens that POST api/auth/token and identity/token issue ({access_token, refresh_token, id_token, token_type, expires_in}):
    /// <list type="bullet">
    /// <item>access_token: a JSON web token with iss, sub and name (the user), aud (the client_id), location, user_session_id (a GUID),
    /// iat and exp; it is the bearer token of every other request (<see cref="Accounts.Authorize"/>) until it expires or the user logs off.</item>
    /// <item>id_token: a JSON web token with iss (the server's address), sub and name (the user), aud (the client_id), iat and exp;
    /// parts of the server that take it as a web identity (an AWS STS stand-in, push registration) check it with <see cref="Verify"/>.</item>
    /// <item>refresh_token: an opaque value, good once, for the same client, for new tokens of the same user and location.</item>
    /// </list>
    /// Both web tokens are signed HS256 with a key made when the server starts; tokens live in memory and a restarted server knows none.
    /// </summary>
    public sealed class Tokens
    {
        private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);
        private readonly ConcurrentDictionary<string, Grant> _refreshTokens = new ConcurrentDictionary<string, Grant>();
        private readonly Accounts _accounts;

        public Tokens(Accounts accounts)
        {
            _accounts = accounts;
        }

        /// <summary>What a refresh token stands for.</summary>
        public sealed record Grant(Account Account, string Client, string Location, string Issuer, string AccessToken);

        /// <summary>New tokens for the account, answered as the token endpoint's JSON body.</summary>
        public JsonObject Issue(Account account, string client, string location, string issuer)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var expires = now + (long)Accounts.TokenLifetime.TotalSeconds;
            var access = Sign(new JsonObject
            {
                ["iss"] = issuer, ["sub"] = account.User, ["name"] = account.User, ["aud"] = client, ["location"] = location,
                ["user_session_id"] = Guid.NewGuid().ToString(), ["iat"] = now, ["exp"] = expires
            });
            var id = Sign(new JsonObject
            {
                ["iss"] = issuer, ["sub"] = account.User, ["name"] = account.User, ["aud"] = client, ["iat"] = now, ["exp"] = expires
            });
            var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

            _accounts.Keep(access, account);
            _refreshTokens[refresh] = new Grant(account, client, location, issuer, access);
            return new JsonObject
            {
                ["access_token"] = access,
                ["refresh_token"] = refresh,
                ["id_token"] = id,
                ["token_type"] = "bearer",
                ["expires_in"] = (int)Accounts.TokenLifetime.TotalSeconds
            };
        }

        /// <summary>Takes a refresh token (it is then used up, with the access token issued beside it); null when unknown or of another client.</summary>
        public Grant Redeem(string refreshToken, string client)
        {
            if (refreshToken == null || !_refreshTokens.TryRemove(refreshToken, out var grant))
            {
                return null;
            }

            _accounts.Revoke(grant.AccessToken);
            return grant.Client == client ? grant : null;
        }

        /// <summary>Log off: the access token and the refresh token issued with it are no longer good.</summary>
        public void Revoke(string accessToken)
        {
            _accounts.Revoke(accessToken);
            foreach (var entry in _refreshTokens.Where(e => e.Value.AccessToken == accessToken))
            {
                _refreshTokens.TryRemove(entry.Key, out _);
            }
        }

        /// <summary>The claims of a web token this server signed and that has not expired; null for any other.</summary>
        public JsonObject Verify(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return null;
            }

            var expected = Base64Url(HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1])));
            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
            {
                return null;
            }

            var claims = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Pad(parts[1].Replace('-', '+').Replace('_', '/'))))).AsObject();
            return (long)claims["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
        }

        private string Sign(JsonObject claims)
        {
            var unsigned = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + Base64Url(Encoding.UTF8.GetBytes(claims.ToJsonString()));
            return unsigned + "." + Base64Url(HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(unsigned)));
        }

        private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static string Pad(string base64) => base64 + new string('=', (4 - base64.Length % 4) % 4);
    }
}
