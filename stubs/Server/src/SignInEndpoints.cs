// Stand-in for the app's backend server (messaging service): its OAuth2 sign-in, api/auth/token and api/auth/exit.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// The sign-in of the app's messaging environments (DeliveryConnectEnvironment), relative to the URL the app is pointed at:
    /// <list type="bullet">
    /// <item>POST api/auth/token, an x-www-form-urlencoded grant:
    /// grant_type=password with client_id, client_secret, username, password, deliveryconnectlocation (and the device's fields, which are
    /// not checked), or grant_type=refresh_token with client_id, client_secret, refresh_token. It answers the tokens of <see cref="Tokens"/>
    /// for a user of the users file whose password matches, or 400 with {error, error_description}: unsupported_grant_type,
    /// invalid_client (a client_secret the users file does not list), invalid_grant (a wrong user name or password, or a used, unknown
    /// or other client's refresh token).</item>
    /// <item>POST api/auth/exit with the bearer token (log off): the token and its refresh token are no longer good; answers {}.</item>
    /// </list>
    /// </summary>
    public static class SignInEndpoints
    {
        public static void Map(Router router, Accounts accounts, Tokens tokens)
        {
            router.Map("POST", "api/auth/token", r => Token(r, accounts, tokens));
            router.Map("POST", "api/auth/exit", r => Exit(r, accounts, tokens));
        }

        private static Response Token(Request request, Accounts accounts, Tokens tokens)
        {
            var form = request.Form();
            var client = form.GetValueOrDefault("client_id");
            if (!accounts.IsClient(form.GetValueOrDefault("client_secret")))
            {
                return Response.Error(400, "invalid_client", "Unknown client");
            }

            switch (form.GetValueOrDefault("grant_type"))
            {
                case "password":
                    var account = accounts.SignIn(form.GetValueOrDefault("username"), form.GetValueOrDefault("password"));
                    if (account == null)
                    {
                        return Response.Error(400, "invalid_grant", "The user name or password is incorrect.");
                    }
                    return Response.Ok(tokens.Issue(account, client, form.GetValueOrDefault("deliveryconnectlocation") ?? string.Empty, request.BaseUrl));

                case "refresh_token":
                    return Refresh(tokens, form.GetValueOrDefault("refresh_token"), client);

                default:
                    return Response.Error(400, "unsupported_grant_type", "Only the password and refresh_token grants are granted");
            }
        }

        /// <summary>A refresh token (good once, for its client) for new tokens of the same grant.</summary>
        internal static Response Refresh(Tokens tokens, string refreshToken, string client)
        {
            var grant = tokens.Redeem(refreshToken, client);
            if (grant == null)
            {
                return Response.Error(400, "invalid_grant", "The refresh token is unknown or was used.");
            }
            return Response.Ok(tokens.Issue(grant.Account, client, grant.Location, grant.Issuer));
        }

        private static Response Exit(Request request, Accounts accounts, Tokens tokens)
        {
            if (accounts.Authorize(request, out var refusal) == null)
            {
                return refusal;
            }

            tokens.Revoke(request.Header("Authorization").Substring("Bearer ".Length).Trim());
            return Response.Ok(new JsonObject());
        }
    }
}
