// Stand-in for the identity provider of the app's OpenId sign-in (IDSSimpleEnvironment through AppAuth): its discovery document, sign-in page, token endpoint and end of session, under identity.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// The OpenId Connect provider the app's configuration names as its IdentityServerUrl ([[BaseUrl]]identity):
    /// <list type="bullet">
    /// <item>GET identity: the discovery document, {issuer, authorization_endpoint, token_endpoint, end_session_endpoint}.</item>
    /// <item>POST identity/authorize?response_type=code&amp;client_id&amp;redirect_uri&amp;scope, the sign-in page's form with the
    /// person's user: a user of the users file (of any customer) is answered by a redirect to redirect_uri?code=… (a code good once,
    /// for that client); no user or another one by a redirect to redirect_uri?error=access_denied&amp;error_description=….</item>
    /// <item>POST identity/token, an x-www-form-urlencoded grant with client_id: grant_type=authorization_code with the code, or
    /// grant_type=refresh_token with the refresh token; it answers the tokens of <see cref="Tokens"/> (so the service takes them),
    /// or 400 with {error, error_description}: invalid_grant (a code or refresh token that is unknown, used or of another client),
    /// unsupported_grant_type.</item>
    /// <item>GET identity/endsession?id_token_hint&amp;post_logout_redirect_uri: the session ends, a redirect to post_logout_redirect_uri.</item>
    /// </list>
    /// </summary>
    public static class IdentityEndpoints
    {
        public static void Map(Router router, Accounts accounts, Tokens tokens)
        {
            var codes = new ConcurrentDictionary<string, (Account Account, string Client)>();
            router.Map("GET", "identity", r => Response.Ok(new JsonObject
            {
                ["issuer"] = r.BaseUrl + "identity", ["authorization_endpoint"] = r.BaseUrl + "identity/authorize",
                ["token_endpoint"] = r.BaseUrl + "identity/token", ["end_session_endpoint"] = r.BaseUrl + "identity/endsession"
            }));
            router.Map("POST", "identity/authorize", r => Authorize(r, accounts, codes));
            router.Map("POST", "identity/token", r => Token(r, tokens, codes));
            router.Map("GET", "identity/endsession", r => Redirect(r.Query["post_logout_redirect_uri"]));
        }

        private static Response Authorize(Request request, Accounts accounts, ConcurrentDictionary<string, (Account, string)> codes)
        {
            var user = request.Form().GetValueOrDefault("user");
            var account = accounts.Users.FirstOrDefault(a => string.Equals(a.User, user, StringComparison.OrdinalIgnoreCase));
            if (account == null)
            {
                return Redirect(request.Query["redirect_uri"] + "?error=access_denied&error_description=" + Uri.EscapeDataString("No user of this server signed in."));
            }

            var code = Guid.NewGuid().ToString("N");
            codes[code] = (account, request.Query["client_id"]);
            return Redirect(request.Query["redirect_uri"] + "?code=" + code);
        }

        private static Response Token(Request request, Tokens tokens, ConcurrentDictionary<string, (Account Account, string Client)> codes)
        {
            var form = request.Form();
            var client = form.GetValueOrDefault("client_id");
            switch (form.GetValueOrDefault("grant_type"))
            {
                case "authorization_code":
                    if (!codes.TryRemove(form.GetValueOrDefault("code") ?? string.Empty, out var code) || code.Client != client)
                    {
                        return Response.Error(400, "invalid_grant", "The code is unknown or was used.");
                    }
                    return Response.Ok(tokens.Issue(code.Account, client, string.Empty, request.BaseUrl + "identity"));

                case "refresh_token":
                    return SignInEndpoints.Refresh(tokens, form.GetValueOrDefault("refresh_token"), client);

                default:
                    return Response.Error(400, "unsupported_grant_type", "Only the authorization_code and refresh_token grants are granted");
            }
        }

        private static Response Redirect(string location) => new Response(302, null) { Headers = { ["Location"] = location } };
    }
}
